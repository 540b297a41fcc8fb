using System;
using System.IO;
using Host;
using Newtonsoft.Json.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>Starts the game the way the start does, with its preferences in a new temporary folder
    /// and a new game server (unless the test keeps the one it has); a test may change data/'s values
    /// (another build, say).</summary>
    public static class TestGame
    {
        private static string prefs;

        public static void Boot(Action beforeBoot = null, bool keepServer = false, Action<JObject> data = null)
        {
            if (!keepServer) PhotonStandIn.GameServer.Reset();
            if (prefs != null && Directory.Exists(prefs)) Directory.Delete(prefs, true);
            prefs = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(prefs);
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", prefs);
            if (beforeBoot != null) beforeBoot();
            GameStart.Boot(data);
        }

        public static string Run(params string[] commands)
        {
            var output = "";
            foreach (var c in commands) output += GameStart.Execute(c);
            return output;
        }
    }
}
