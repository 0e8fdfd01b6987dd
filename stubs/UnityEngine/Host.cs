// The host-facing side of the engine stand-in: what the player (the Unity player's part) calls to load scenes, run frames and feed input.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Host
    {
        public static string ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");
        public static string PersistentDataPath = Path.Combine(AppContext.BaseDirectory, "SaveData");
        public static Func<string, Object> PrefabLoader;
        public static Action<int> SceneBuilder;
        public static string[] SceneNames = new string[0];
        public static SystemLanguage Language = SystemLanguage.English;
        public static bool QuitRequested { get; internal set; }

        public static void Seed(int seed) { Random.rng = new System.Random(seed); }
        public static void SetScreen(int width, int height) { Screen.w = width; Screen.h = height; }
        public static void LoadScene(int index) { Engine.LoadScene(index); }
        public static void Step() { Engine.Step(); }

        public static void SetMouse(Vector3 screenPosition, bool pressed)
        {
            Input.mouse = screenPosition;
            if (pressed == Input.held) return;
            Input.held = pressed;
            if (pressed) Input.downFrame = Engine.frame + 1;
            else Input.upFrame = Engine.frame + 1;
        }

        public static void PressKey(KeyCode key) { Input.keys[key] = Engine.frame + 1; }

        public static void ApplicationPause(bool paused)
        {
            foreach (var mb in Engine.behaviours.ToArray())
                if (!mb.destroyed && mb.go.activeInHierarchy) Engine.Send(mb, "OnApplicationPause", paused);
        }

        public static IEnumerable<GameObject> SceneObjects() { return Engine.objects.ToArray(); }

        public static GameObject NewPrefab(string name)
        {
            Engine.templateDepth++;
            try { return new GameObject(name); }
            finally { Engine.templateDepth--; }
        }
    }
}
