using System;
using System.IO;
using Host;
using Newtonsoft.Json.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>Starts the game the way the start does, with its preferences in a new temporary folder
    /// and the game server started from a new temporary folder; a test may change data/'s values
    /// (another build, say).</summary>
    public static class TestGame
    {
        private static string prefs, server;

        public static void Boot(Action beforeBoot = null, Action<JObject> data = null)
        {
            server = NewFolder(server, "GAME_SERVER_DATA_PATH");
            PhotonStandIn.GameServer.Reset();
            prefs = NewFolder(prefs, "UNITY_PERSISTENT_DATA_PATH");
            if (beforeBoot != null) beforeBoot();
            GameStart.Boot(data);
        }

        /// <summary>Quits and starts the game again, with the same preferences and server folder.</summary>
        public static void Restart()
        {
            PhotonStandIn.GameServer.Reset();
            GameStart.Boot(null);
        }

        private static string NewFolder(string old, string variable)
        {
            if (old != null && Directory.Exists(old)) Directory.Delete(old, true);
            var path = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(path);
            Environment.SetEnvironmentVariable(variable, path);
            return path;
        }

        public static string Run(params string[] commands)
        {
            var output = "";
            foreach (var c in commands) output += GameStart.Execute(c);
            return output;
        }
    }
}
