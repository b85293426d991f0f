// Stand-in for the Unity engine's rendering, audio, particles, physics, input, GUI, Profiler and AssetBundle: members kept, nothing drawn, played or simulated.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class SerializeField : Attribute
    {
    }

    public sealed class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip) { }
    }

    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public sealed class ContextMenu : Attribute
    {
        public ContextMenu(string itemName) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class DisallowMultipleComponent : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        internal readonly Type m_Type0;

        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }

    public enum TextAnchor
    {
        MiddleLeft, MiddleCenter
    }

    public enum KeyCode
    {
        Backspace = 8, Tab = 9, Return = 13, Escape = 27, BackQuote = 96, P = 112, Q, V = 118,
        Delete = 127, UpArrow = 273, DownArrow, RightArrow, LeftArrow, Insert, Home, PageUp = 280, PageDown,
        LeftControl = 306, LeftCommand = 310
    }

    public enum TouchPhase
    {
        Moved, Stationary, Ended, Canceled
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
        public int tapCount { get; set; }
    }

    /// <summary>No keyboard, mouse or touch screen: nothing is ever pressed.</summary>
    public static class Input
    {
        public static bool GetKey(KeyCode key) { return false; }
        public static bool GetKeyDown(KeyCode key) { return false; }
        public static bool GetMouseButtonDown(int button) { return false; }
        public static Vector3 mousePosition { get { return Vector3.zero; } }
        public static bool anyKey { get { return false; } }
        public static bool anyKeyDown { get { return false; } }
        public static string inputString { get { return ""; } }
        public static int touchCount { get { return 0; } }
        public static Touch GetTouch(int index) { throw new ArgumentException("Index out of bounds."); }
    }

    public enum TouchScreenKeyboardType
    {
        Default
    }

    public class TouchScreenKeyboard
    {
        public string text { get; private set; }
        public bool done { get { return false; } }
        public bool wasCanceled { get { return false; } }

        /// <summary>A keyboard nobody types on: never done.</summary>
        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection)
        {
            return new TouchScreenKeyboard { text = text };
        }
    }

    public class Shader : Object
    {
        /// <summary>
        /// Always returns a new shader carrying the given name, unlike Unity, which returns null
        /// when no shader of that name exists.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public enum TextureFormat
    {
        Alpha8 = 1, ARGB4444, RGB24, RGBA32, ARGB32
    }

    public class Texture2D : Texture
    {
        private Color[] m_Pixels;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            this.width = width;
            this.height = height;
            this.format = format;
            m_Pixels = new Color[Math.Max(0, width * height)];
        }

        public TextureFormat format { get; private set; }

        /// <summary>
        /// Out-of-range coordinates give Color.clear in this stub, whereas Unity clamps or repeats
        /// them according to the texture's wrap mode.
        /// </summary>
        public Color GetPixel(int x, int y) { return InRange(x, y) ? m_Pixels[y * width + x] : Color.clear; }
        public Color[] GetPixels(int miplevel) { return (Color[])m_Pixels.Clone(); }
        public void SetPixels(Color[] colors, int miplevel) { m_Pixels = (Color[])colors.Clone(); }
        public void Apply() { }
        /// <summary>
        /// Only checks that data is non-empty and leaves size and pixels unchanged, unlike Unity,
        /// which decodes PNG or JPG bytes and resizes the texture to the image.
        /// </summary>
        public bool LoadImage(byte[] data) { return data != null && data.Length > 0; }
        /// <summary>
        /// Copies nothing, whereas Unity reads pixels from the active render target into the
        /// texture.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY) { }
        /// <summary>
        /// Always an empty array, unlike Unity, which returns the JPG-encoded image.
        /// </summary>
        public byte[] EncodeToJPG() { return new byte[0]; }
        public int mipmapCount { get { return 1; } }
        public Color GetPixelBilinear(float u, float v)
        {
            // Samples the single nearest pixel with no blending, unlike Unity, which interpolates
            // between neighbouring pixels.
            return GetPixel(Mathf.Clamp(Mathf.FloorToInt(u * width), 0, width - 1), Mathf.Clamp(Mathf.FloorToInt(v * height), 0, height - 1));
        }

        private bool InRange(int x, int y) { return x >= 0 && y >= 0 && x < width && y < height; }
    }

    public enum RenderTextureFormat
    {
        ARGB32
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format) : this(width, height, depth) { }
        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
        }
        public static RenderTexture active { get; set; }
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format) { return new RenderTexture(width, height, depthBuffer); }
        public static void ReleaseTemporary(RenderTexture temp) { }
    }

    public class Material : Object
    {
        private readonly Dictionary<string, object> m_Props = new Dictionary<string, object>();

        public Material(Shader shader) { this.shader = shader; }
        public Material(string contents) { shader = new Shader { name = contents }; }
        public Material(Material source)
        {
            shader = source.shader;
            m_Props = new Dictionary<string, object>(source.m_Props);
            name = source.name;
        }

        public Shader shader { get; set; }
        public Color color { get { object v; return m_Props.TryGetValue("_Color", out v) ? (Color)v : Color.white; } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { object v; return m_Props.TryGetValue("_MainTex", out v) ? (Texture)v : null; } set { SetTexture("_MainTex", value); } }
        public int renderQueue { get; set; }

        public void SetColor(string propertyName, Color color) { m_Props[propertyName] = color; }
        public void SetTexture(string propertyName, Texture texture) { m_Props[propertyName] = texture; }
        public bool SetPass(int pass) { return true; }
    }

    public class Mesh : Object
    {
        public Vector3[] vertices { get; set; }
        public Vector2[] uv { get; set; }
        public int[] triangles { get; set; }
        public void RecalculateNormals() { }
        public void Clear() { vertices = null; uv = null; triangles = null; }
    }

    public class Renderer : Component
    {
        private Material m_Material;

        public bool enabled { get; set; } = true;
        public Material sharedMaterial { get; set; }
        public Material material
        {
            get
            {
                if (m_Material == null && sharedMaterial != null) m_Material = new Material(sharedMaterial);
                return m_Material ?? sharedMaterial;
            }
            set { m_Material = value; sharedMaterial = value; }
        }
        public Material[] materials { get { return material == null ? new Material[0] : new[] { material }; } set { material = value.Length > 0 ? value[0] : null; } }
        public bool castShadows { get; set; }
        public bool receiveShadows { get; set; }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class MeshFilter : Component
    {
        private Mesh m_Mesh;

        public Mesh sharedMesh { get; set; }
        public Mesh mesh
        {
            get { return m_Mesh ?? (m_Mesh = sharedMesh ?? new Mesh()); }
            set { m_Mesh = value; sharedMesh = value; }
        }
    }

    public class Font : Object
    {
    }

    public class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5f;
        public bool orthographic { get; set; }
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public int cullingMask { get; set; } = -1;
        public Color backgroundColor { get; set; }
        public RenderTexture targetTexture { get; set; }
        public int pixelWidth { get { return Screen.width; } }
        public int pixelHeight { get { return Screen.height; } }

        /// <summary>The first enabled camera tagged MainCamera, or null.</summary>
        public static Camera main
        {
            get
            {
                foreach (Object o in GameObject.FindAll(typeof(Camera), false))
                {
                    Camera c = (Camera)o;
                    if (c.enabled && c.tag == "MainCamera") return c;
                }
                return null;
            }
        }

        /// <summary>Orthographic mapping of world to pixels around the camera's position (the game's 2D view).</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = transform.InverseTransformPoint(position);
            // The orthographic mapping is used even when orthographic is false, whereas Unity
            // projects with perspective in that case.
            float ppu = pixelHeight / (2f * orthographicSize);
            return new Vector3(local.x * ppu + pixelWidth / 2f, local.y * ppu + pixelHeight / 2f, local.z);
        }
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float ppu = pixelHeight / (2f * orthographicSize);
            return transform.TransformPoint(new Vector3((position.x - pixelWidth / 2f) / ppu, (position.y - pixelHeight / 2f) / ppu, position.z));
        }
        public Ray ScreenPointToRay(Vector3 position) { return new Ray(ScreenToWorldPoint(position), transform.forward); }
        public void Render() { }
    }

    public static class GL
    {
        public const int LINES = 1;

        public static void Begin(int mode) { }
        public static void End() { }
        public static void Vertex(Vector3 v) { }
        public static void Color(Color c) { }
        public static void PushMatrix() { }
        public static void PopMatrix() { }
    }

    public static class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest, Material mat) { }
    }

    /// <summary>A curve without keys (none is ever authored here): it evaluates to 0 as the engine's empty curve does.</summary>
    public class AnimationCurve
    {
        public float Evaluate(float time) { return 0f; }
    }

    /// <summary>Nothing is animated.</summary>
    public class Animation : Behaviour
    {
        public bool isPlaying { get { return false; } }
        public bool Play() { return true; }
        public void Stop() { }
        public void Rewind() { }
    }

    public class AudioClip : Object
    {
        private float[] m_Data;

        public int samples { get; private set; }
        public int channels { get; private set; }
        public int frequency { get; private set; }
        public float length { get { return frequency > 0 ? (float)samples / frequency : 0f; } }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool _3D, bool stream)
        {
            return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency, m_Data = new float[lengthSamples * channels] };
        }
        public bool GetData(float[] data, int offsetSamples)
        {
            if (m_Data == null) return false;
            Array.Copy(m_Data, offsetSamples * channels, data, 0, Math.Min(data.Length, m_Data.Length - offsetSamples * channels));
            return true;
        }
        public bool SetData(float[] data, int offsetSamples)
        {
            if (m_Data == null) return false;
            Array.Copy(data, 0, m_Data, offsetSamples * channels, Math.Min(data.Length, m_Data.Length - offsetSamples * channels));
            return true;
        }
    }

    /// <summary>Keeps its clip and settings; plays nothing (isPlaying stays false).</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float panLevel { get; set; } = 1f;
        public float dopplerLevel { get; set; } = 1f;
        public bool isPlaying { get { return false; } }
        public void Play() { }
        public void Stop() { }
    }

    public static class Microphone
    {
        public static string[] devices { get { return new string[0]; } }
        public static AudioClip Start(string deviceName, bool loop, int lengthSec, int frequency) { return null; }
        public static void End(string deviceName) { }
        public static bool IsRecording(string deviceName) { return false; }
        public static int GetPosition(string deviceName) { return 0; }
    }

    /// <summary>Keeps its settings; emits nothing.</summary>
    public class ParticleSystem : Component
    {
        public bool loop { get; set; }
        public float duration { get; set; } = 5f;
        public void Play() { }
        public void Stop() { }
        public void Stop(bool withChildren) { }
        public void Clear() { }
        public void Clear(bool withChildren) { }
        public float time { get; set; }
        public void Simulate(float t, bool withChildren) { time += t; }
        public void Emit(int count) { }
    }

    public struct Ray
    {
        /// <summary>
        /// Both arguments are discarded, so a ray here carries no origin or direction, unlike
        /// Unity's Ray, which stores them.
        /// </summary>
        public Ray(Vector3 origin, Vector3 direction) { }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Collider collider { get; set; }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }

    /// <summary>Keeps its shape and flags; there is no physics scene, so nothing is hit.</summary>
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
    }

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh { get; set; }
    }

    public static class Physics
    {
        /// <summary>
        /// Always empty, whereas Unity returns a hit for every collider the ray crosses within
        /// range.
        /// </summary>
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask) { return new RaycastHit[0]; }
    }

    public class GUIStyle
    {
        public GUIStyle() { normal = new GUIStyleState(); }
        public TextAnchor alignment { get; set; }
        public GUIStyleState normal { get; set; }
    }

    public class GUIStyleState
    {
        public Color textColor { get; set; }
    }

    public sealed class GUISkin : Object
    {
        public GUIStyle label { get; set; } = new GUIStyle();
        public GUIStyle textField { get; set; } = new GUIStyle();
    }

    /// <summary>Immediate-mode GUI with no screen: nothing is drawn and no button is ever clicked.</summary>
    public static class GUI
    {
        public delegate void WindowFunction(int id);

        public static GUISkin skin { get; set; } = new GUISkin();
        public static Color color { get; set; } = Color.white;
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;

        public static void Label(Rect position, string text) { }
        public static bool Button(Rect position, string text) { return false; }
        public static string TextField(Rect position, string text) { return text; }
        public static string TextField(Rect position, string text, int maxLength) { return text; }
        public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue) { return value; }
        /// <summary>
        /// The window function is never called, unlike Unity, which calls it to draw the window's
        /// contents.
        /// </summary>
        public static Rect Window(int id, Rect clientRect, WindowFunction func, string text) { return clientRect; }
    }

    public static class GUILayout
    {
        public static void Label(string text, GUIStyle style) { }
    }

    /// <summary>Memory figures of this process where .NET has them.</summary>
    public static class Profiler
    {
        public static uint usedHeapSize { get { return (uint)Math.Min(uint.MaxValue, GC.GetTotalMemory(false)); } }
        public static uint GetMonoUsedSize() { return usedHeapSize; }
        public static uint GetTotalAllocatedMemory() { return usedHeapSize; }
        public static uint GetTotalReservedMemory() { return (uint)Math.Min(uint.MaxValue, System.Diagnostics.Process.GetCurrentProcess().WorkingSet64); }
        public static uint GetTotalUnusedReservedMemory() { return GetTotalReservedMemory() - Math.Min(GetTotalReservedMemory(), usedHeapSize); }
    }

    /// <summary>Bundles hold the game's art: none is loaded, so every bundle is empty.</summary>
    public class AssetBundle : Object
    {
        public static AssetBundle CreateFromFile(string path) { return System.IO.File.Exists(path) ? new AssetBundle { name = System.IO.Path.GetFileName(path) } : null; }
        public static AssetBundle CreateFromMemoryImmediate(byte[] binary) { return binary != null ? new AssetBundle() : null; }
        /// <summary>
        /// Always null, unlike Unity, which returns the named asset when the bundle holds it.
        /// </summary>
        public Object Load(string name, Type type) { return null; }
        public void Unload(bool unloadAllLoadedObjects) { m_Destroyed = true; }
    }
}
