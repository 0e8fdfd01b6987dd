// Stand-in for UnityEngine.Application: scenes by name and index (switched at the end of the frame), paths, quit, language.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        public static string dataPath { get { return Path.Combine(AppContext.BaseDirectory, "Data"); } }
        public static string persistentDataPath { get { return Host.PersistentDataPath; } }
        public static SystemLanguage systemLanguage { get { return Host.Language; } }
        public static bool isShowingSplashScreen { get { return false; } }
        public static int targetFrameRate { get; set; }
        public static int loadedLevel { get { return Engine.loadedLevel; } }

        public static void LoadLevel(int index) { Engine.requestedScene = index; }
        public static AsyncOperation LoadLevelAsync(string name)
        {
            Engine.requestedScene = Array.IndexOf(Host.SceneNames, name);
            if (Engine.requestedScene < 0) Debug.LogError("Scene '" + name + "' is not in the build");
            return new AsyncOperation();
        }
        public static void Quit() { Host.QuitRequested = true; }
        /// <summary>
        /// Only logs the address, where Unity hands it to the system to open.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }
    }
}
