// Stand-in for Unity's rendering types (Unity engine): camera, renderers, sprites, materials, shaders and fonts. Nothing is drawn.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        /// <summary>The first enabled camera tagged MainCamera.</summary>
        public static Camera main
        {
            get { return Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.gameObject.tag == "MainCamera"); }
        }
    }

    public class Texture : Object { }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { }
    }

    public class Sprite : Object { }

    public class Shader : Object
    {
        private static Dictionary<string, Shader> loaded = new Dictionary<string, Shader>();
        private static readonly List<string> propertyNames = new List<string>();

        /// <summary>A shader the host has loaded, or null.</summary>
        public static Shader Find(string name)
        {
            return loaded.TryGetValue(name, out Shader shader) ? shader : null;
        }

        /// <summary>Host: makes a shader known to Find.</summary>
        public static Shader Load(string name)
        {
            return loaded[name] = new Shader { name = name };
        }

        public static int PropertyToID(string name)
        {
            if (!propertyNames.Contains(name))
                propertyNames.Add(name);
            return propertyNames.IndexOf(name);
        }

        internal static void ResetState()
        {
            loaded = new Dictionary<string, Shader>();
        }
    }

    public class Material : Object
    {
        private Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
        private Dictionary<int, float> floats = new Dictionary<int, float>();

        public Shader shader { get; }
        public Texture mainTexture { get; set; }

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Material(Material source)
        {
            shader = source.shader;
            mainTexture = source.mainTexture;
            name = source.name;
            offsets = new Dictionary<string, Vector2>(source.offsets);
            floats = new Dictionary<int, float>(source.floats);
        }

        public Vector2 GetTextureOffset(string name)
        {
            return offsets.TryGetValue(name, out Vector2 offset) ? offset : Vector2.zero;
        }

        public void SetTextureOffset(string name, Vector2 value)
        {
            offsets[name] = value;
        }

        public void SetFloat(int id, float value)
        {
            floats[id] = value;
        }

        public float GetFloat(int id)
        {
            return floats.TryGetValue(id, out float value) ? value : 0;
        }
    }

    public class Renderer : Component
    {
        private Material instance;

        public bool enabled { get; set; } = true;
        public Material sharedMaterial { get; set; }

        /// <summary>The renderer's own copy of its shared material, made on first use.</summary>
        public Material material
        {
            get
            {
                if (instance == null && sharedMaterial != null)
                    sharedMaterial = instance = new Material(sharedMaterial) { name = sharedMaterial.name + " (Instance)" };
                return instance;
            }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class MeshRenderer : Renderer { }

    public class Font : Object
    {
        public Material material { get; set; }
    }

    public enum TextAnchor
    {
        UpperLeft,
        UpperCenter,
        UpperRight,
        MiddleLeft,
        MiddleCenter,
        MiddleRight,
        LowerLeft,
        LowerCenter,
        LowerRight
    }

    [RequireComponent(typeof(MeshRenderer))]
    public class TextMesh : Component
    {
        public string text;
        public Font font;
        public TextAnchor anchor;
        public int fontSize;
        public Color color = Color.white;
    }

    public enum ForceMode
    {
        Force,
        Acceleration,
        Impulse,
        VelocityChange
    }

    /// <summary>Turns only: torque about the object's own axes changes the angular velocity, clamped to maxAngularVelocity.</summary>
    public class Rigidbody : Component
    {
        public Vector3 angularVelocity;
        public float maxAngularVelocity = 7;
        public float mass = 1;

        public void AddRelativeTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            Vector3 world = transform.rotation * torque;
            float dt = mode == ForceMode.Force || mode == ForceMode.Acceleration ? Time.fixedDeltaTime : 1;
            float m = mode == ForceMode.Force || mode == ForceMode.Impulse ? mass : 1;
            angularVelocity += world * (dt / m);
            if (angularVelocity.magnitude > maxAngularVelocity)
                angularVelocity = angularVelocity.normalized * maxAngularVelocity;
        }
    }
}
