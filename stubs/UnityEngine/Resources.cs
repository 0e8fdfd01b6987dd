// Stand-in for UnityEngine.Resources and TextAsset: text files under Host.ResourcesPath, placeholder sounds, prefabs from the host.
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object { return Load(path) as T; }
        public static Object Load(string path)
        {
            if (cache.TryGetValue(path, out var o)) return o;
            // Any path under Sound/ gives an empty AudioClip named after the path, with no file
            // read, unlike Unity, which loads the asset or returns null.
            if (path.StartsWith("Sound/")) o = new AudioClip { name = path };
            else
            {
                foreach (var ext in new[] { ".txt", ".bytes" })
                {
                    var file = Path.Combine(Host.ResourcesPath, path + ext);
                    if (File.Exists(file)) { o = new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) }; break; }
                }
                if (o == null && Host.PrefabLoader != null)
                {
                    Engine.templateDepth++;
                    try { o = Host.PrefabLoader(path); }
                    finally { Engine.templateDepth--; }
                }
            }
            if (o == null) Debug.LogWarning("Resources.Load: nothing at " + path);
            return cache[path] = o;
        }
    }

    public class TextAsset : Object
    {
        readonly byte[] data;
        internal TextAsset(byte[] data) { this.data = data; }
        public byte[] bytes { get { return data; } }
        public string text { get { return Encoding.UTF8.GetString(data).TrimStart('\uFEFF'); } }
    }
}
