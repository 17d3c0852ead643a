// Stand-in of the engine (Unity): attributes, art and device holders (textures, sprites, materials,
// cameras, canvas, audio, microphone, web cameras, GL, IMGUI labels). Nothing is drawn or captured:
// these members hold and return their values; devices report none unless the host or a test adds one.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        public readonly float min;
        public readonly float max;

        public RangeAttribute(float min, float max)
        {
            this.min = min;
            this.max = max;
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        public Type m_Type1;
        public Type m_Type2;

        public RequireComponent(Type requiredComponent)
        {
            m_Type0 = requiredComponent;
        }

        public RequireComponent(Type requiredComponent, Type requiredComponent2)
        {
            m_Type0 = requiredComponent;
            m_Type1 = requiredComponent2;
        }
    }

    public class Texture : Object
    {
        GCHandle m_pixels;

        public virtual int width { get; set; }
        public virtual int height { get; set; }
        public FilterMode filterMode { get; set; }
        public TextureWrapMode wrapMode { get; set; }

        /// <summary>A real pointer (to a pinned pixel buffer of width x height x 4 bytes), for native plug-ins.</summary>
        public IntPtr GetNativeTexturePtr()
        {
            if (!m_pixels.IsAllocated)
            {
                m_pixels = GCHandle.Alloc(new byte[Math.Max(1, width * height * 4)], GCHandleType.Pinned);
            }
            return m_pixels.AddrOfPinnedObject();
        }
    }

    public enum FilterMode
    {
        Point = 0,
        Bilinear = 1,
        Trilinear = 2,
    }

    public enum TextureWrapMode
    {
        Repeat = 0,
        Clamp = 1,
    }

    public enum TextureFormat
    {
        Alpha8 = 1,
        RGB24 = 3,
        RGBA32 = 4,
        ARGB32 = 5,
        BGRA32 = 14,
    }

    public class Texture2D : Texture
    {
        Color[] m_colors;

        public TextureFormat format { get; private set; }

        internal Texture2D() : this(2, 2, TextureFormat.RGBA32, false)
        {
        }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
        {
        }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width;
            this.height = height;
            format = textureFormat;
            m_colors = new Color[Math.Max(0, width * height)];
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && y >= 0 && x < width && y < height)
            {
                m_colors[y * width + x] = color;
            }
        }

        /// <summary>
        /// Out-of-range coordinates give Color.clear here; Unity instead clamps or repeats them
        /// according to the texture's wrap mode.
        /// </summary>
        public Color GetPixel(int x, int y)
        {
            return x >= 0 && y >= 0 && x < width && y < height ? m_colors[y * width + x] : Color.clear;
        }

        /// <summary>
        /// An empty body here; Unity's Apply uploads the changed pixels to the GPU.
        /// </summary>
        public void Apply()
        {
        }

        /// <summary>
        /// Each read makes a new 4x4 texture whose pixels are all Color's default, transparent
        /// black, while Unity returns one shared 4x4 texture of white pixels.
        /// </summary>
        public static Texture2D whiteTexture
        {
            get { return new Texture2D(4, 4); }
        }
    }

    public class RenderTexture : Texture
    {
        /// <summary>
        /// The depth argument is dropped; Unity keeps it as the texture's depth-buffer bit count.
        /// </summary>
        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
        }
    }

    public struct WebCamDevice
    {
        public string name { get; set; }
        public bool isFrontFacing { get; set; }
    }

    /// <summary>A camera feed; no frames arrive. devices lists what the host or a test gave with SetDevices.</summary>
    public class WebCamTexture : Texture
    {
        static WebCamDevice[] s_devices = new WebCamDevice[0];

        public string deviceName { get; set; }
        public int requestedWidth { get; set; }
        public int requestedHeight { get; set; }
        public float requestedFPS { get; set; }
        public bool isPlaying { get; private set; }

        public WebCamTexture()
        {
        }

        public WebCamTexture(string deviceName, int requestedWidth, int requestedHeight, int requestedFPS)
        {
            this.deviceName = deviceName;
            this.requestedWidth = requestedWidth;
            this.requestedHeight = requestedHeight;
            this.requestedFPS = requestedFPS;
            width = requestedWidth;
            height = requestedHeight;
        }

        public WebCamTexture(string deviceName) : this(deviceName, 640, 480, 30)
        {
        }

        public static WebCamDevice[] devices
        {
            get { return (WebCamDevice[])s_devices.Clone(); }
        }

        /// <summary>Sets the camera devices that devices reports (not engine API).</summary>
        public static void SetDevices(params string[] names)
        {
            s_devices = Array.ConvertAll(names ?? new string[0], n => new WebCamDevice { name = n });
        }

        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }

        public void Pause()
        {
            isPlaying = false;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; set; }
        public Rect rect { get; set; }
    }

    public class Shader : Object
    {
        /// <summary>
        /// Any name gives a new Shader here; Unity returns null when no shader of that name is
        /// found.
        /// </summary>
        public static Shader Find(string name)
        {
            return new Shader { name = name };
        }
    }

    public class Material : Object
    {
        public Shader shader { get; set; }
        public Color color { get; set; } = Color.white;
        public Texture mainTexture { get; set; }

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Material(Material source)
        {
            shader = source.shader;
            color = source.color;
            mainTexture = source.mainTexture;
            name = source.name;
        }

        internal Material()
        {
        }
    }

    public class Font : Object
    {
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material;
        public Material sharedMaterial;
        public Material[] materials = new Material[0];
    }

    public class MeshRenderer : Renderer
    {
    }

    public enum CameraClearFlags
    {
        Skybox = 1,
        SolidColor = 2,
        Depth = 3,
        Nothing = 4,
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float depth;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        public Color backgroundColor = Color.black;
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public RenderTexture targetTexture;
        public Rect rect = new Rect(0f, 0f, 1f, 1f);
        public int cullingMask = -1;

        /// <summary>
        /// No check of whether the camera is enabled, while Unity's Camera.main returns the first
        /// enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main
        {
            get
            {
                GameObject go = GameObject.FindWithTag("MainCamera");
                return go == null ? null : go.GetComponent<Camera>();
            }
        }
    }

    public enum RenderMode
    {
        ScreenSpaceOverlay = 0,
        ScreenSpaceCamera = 1,
        WorldSpace = 2,
    }

    public class Canvas : Behaviour
    {
        public RenderMode renderMode;
        public Camera worldCamera;
        public int sortingOrder;
        public float scaleFactor = 1f;
    }

    public class AudioClip : Object
    {
        public int samples { get; set; }
        public int channels { get; set; } = 1;
        public int frequency { get; set; }

        public float length
        {
            get { return frequency > 0 ? (float)samples / frequency : 0f; }
        }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency };
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool mute;
        public float volume = 1f;
        public bool playOnAwake = true;

        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = clip != null;
        }

        public void Stop()
        {
            isPlaying = false;
        }

        public void Pause()
        {
            isPlaying = false;
        }
    }

    /// <summary>No microphone unless the host or a test gives names with SetDevices; recording gives silent clips.</summary>
    public static class Microphone
    {
        static string[] s_devices = new string[0];
        static readonly HashSet<string> s_recording = new HashSet<string>();

        public static string[] devices
        {
            get { return (string[])s_devices.Clone(); }
        }

        /// <summary>Sets the microphone names that devices reports (not engine API).</summary>
        public static void SetDevices(params string[] names)
        {
            s_devices = names ?? new string[0];
        }

        public static AudioClip Start(string deviceName, bool loop, int lengthSec, int frequency)
        {
            if (s_devices.Length == 0)
            {
                return null;
            }
            s_recording.Add(deviceName ?? "");
            return AudioClip.Create("Microphone", lengthSec * frequency, 1, frequency, false);
        }

        public static void End(string deviceName)
        {
            s_recording.Remove(deviceName ?? "");
        }

        public static bool IsRecording(string deviceName)
        {
            return s_recording.Contains(deviceName ?? "");
        }

        /// <summary>
        /// Always 0 in this stub; Unity reports the sample position the recording has reached in
        /// the clip, which moves on while recording.
        /// </summary>
        public static int GetPosition(string deviceName)
        {
            return 0;
        }
    }

    public static class GL
    {
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        delegate void RenderEvent(int eventId);

        /// <summary>Calls the plug-in's render-event function, as the engine's render thread would.</summary>
        public static void IssuePluginEvent(IntPtr callback, int eventID)
        {
            if (callback != IntPtr.Zero)
            {
                // The function runs at once on the calling thread; Unity only queues the event and
                // calls the plug-in later on its render thread.
                Marshal.GetDelegateForFunctionPointer<RenderEvent>(callback)(eventID);
            }
        }
    }

    // ---- IMGUI ----

    public enum FontStyle
    {
        Normal = 0,
        Bold = 1,
        Italic = 2,
        BoldAndItalic = 3,
    }

    public class RectOffset
    {
        public int left;
        public int right;
        public int top;
        public int bottom;

        public RectOffset()
        {
        }

        public RectOffset(int left, int right, int top, int bottom)
        {
            this.left = left;
            this.right = right;
            this.top = top;
            this.bottom = bottom;
        }
    }

    public class GUIStyleState
    {
        public Color textColor = Color.black;
        public Texture2D background;
    }

    public class GUIStyle
    {
        public RectOffset border = new RectOffset();
        public int fontSize;
        public FontStyle fontStyle;
        public GUIStyleState normal = new GUIStyleState();
        public Font font;

        public GUIStyle()
        {
        }

        /// <summary>
        /// The copy shares the border and normal objects with other, so changing one of their
        /// fields changes both styles; Unity's copy has its own values.
        /// </summary>
        public GUIStyle(GUIStyle other)
        {
            border = other.border;
            fontSize = other.fontSize;
            fontStyle = other.fontStyle;
            normal = other.normal;
            font = other.font;
        }
    }

    /// <summary>Nothing is drawn; the labels of the current frame's OnGUI calls are kept in labels.</summary>
    public static class GUI
    {
        static readonly List<string> s_labels = new List<string>();
        static int s_frame = -1;

        /// <summary>The texts given to Label during the last frame (not engine API).</summary>
        public static IList<string> labels
        {
            get { return s_labels.AsReadOnly(); }
        }

        public static void Label(Rect position, string text)
        {
            Label(position, text, null);
        }

        public static void Label(Rect position, string text, GUIStyle style)
        {
            if (s_frame != Time.frameCount)
            {
                s_frame = Time.frameCount;
                s_labels.Clear();
            }
            s_labels.Add(text);
        }
    }
}
