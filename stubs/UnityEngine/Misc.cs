// Stand-in for small UnityEngine parts: Light, TextMesh, Renderer, Material, Texture, ParticleSystem, LayerMask, SystemLanguage, attributes.
using System;

namespace UnityEngine
{
    public class Light : Behaviour
    {
        public float intensity { get; set; } = 1;
    }

    public class TextMesh : Component
    {
        public string text { get; set; }
    }

    public class Renderer : Component
    {
        public Bounds bounds { get; set; }
        public Material material { get; set; }
    }

    public class Texture : Object { }

    /// <summary>
    /// The copy constructor copies only the name and main texture, where Unity's copies the
    /// source's shader and all its properties.
    /// </summary>
    public class Material : Object
    {
        public Material(Material source) { name = source.name; mainTexture = source.mainTexture; }
        public Texture mainTexture { get; set; }
    }

    public class ParticleSystem : Component
    {
        bool playing;
        double end;

        public float duration { get; set; } = 1;
        public int maxParticles { get; set; } = 1000;
        public Color startColor { get; set; } = Color.white;
        public bool loop { get; set; }
        public bool isPlaying { get { return playing && (loop || Engine.time < end); } }
        public void Play() { playing = true; end = Engine.time + duration; }
        public void Stop() { playing = false; }
    }

    public struct LayerMask
    {
        static readonly string[] builtin = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
        /// <summary>
        /// Only the built-in layer names resolve, so a project's own layer names give -1 here,
        /// unlike Unity.
        /// </summary>
        public static int NameToLayer(string layerName) { return Array.IndexOf(builtin, layerName); }
    }

    public enum SystemLanguage { English, Korean }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
    /// <summary>
    /// The limits are dropped, where Unity's RangeAttribute keeps them in public min and max
    /// fields.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        internal readonly Type type;
        public RequireComponent(Type type) { this.type = type; }
    }
}
