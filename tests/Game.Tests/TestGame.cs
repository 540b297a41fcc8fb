using System;
using System.IO;
using Host;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>Starts the game the way the start does, with its preferences in a new temporary folder.</summary>
    public static class TestGame
    {
        public static void Boot(Action beforeBoot = null)
        {
            var prefs = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(prefs);
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", prefs);
            if (beforeBoot != null) beforeBoot();
            GameStart.Boot();
        }

        public static string Run(params string[] commands)
        {
            var output = "";
            foreach (var c in commands) output += GameStart.Execute(c);
            return output;
        }
    }
}
