// Stand-in for UnityEngine.Application (Unity engine): the platform (a Windows PC, or an Android
// phone when the environment variable UNITY_PLATFORM is Android), scene loading over the scene
// table that the start registers, URLs (logged, not opened), Quit (ends the start's loop) and the
// folder that PlayerPrefs writes to (the environment variable UNITY_PERSISTENT_DATA_PATH moves it).
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        public static RuntimePlatform platform
        {
            get { return Environment.GetEnvironmentVariable("UNITY_PLATFORM") == "Android" ? RuntimePlatform.Android : RuntimePlatform.WindowsPlayer; }
        }

        public static bool runInBackground { get; set; }

        public static string loadedLevelName { get; internal set; } = "";

        public static int loadedLevel { get; internal set; }

        public static string persistentDataPath
        {
            get
            {
                var path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Game");
                return path;
            }
        }

        public static void LoadLevel(string name) { Engine.RequestLevel(name); }

        public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }

        public static void Quit() { Engine.QuitRequested = true; }
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
        BlackBerryPlayer = 22
    }
}
