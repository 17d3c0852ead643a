// Stand-in of the engine (Unity): Input, Screen, Cursor, Application and Resources. The keys, buttons,
// axes and the screen size are what the host or a test sets through the Set* calls (not engine API).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Return = 13,
        Escape = 27,
        Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
        Mouse0 = 323, Mouse1, Mouse2,
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> s_held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_down = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_up = new HashSet<KeyCode>();
        static readonly Dictionary<string, float> s_axes = new Dictionary<string, float>();

        public static Vector3 mousePosition { get; set; }

        // ---- set by the host or a test ----

        /// <summary>Presses or releases a key (or a mouse button as Mouse0..Mouse2); GetKeyDown/Up report the change until the end of the next frame.</summary>
        public static void SetKey(KeyCode key, bool pressed)
        {
            if (pressed && s_held.Add(key))
            {
                s_down.Add(key);
            }
            else if (!pressed && s_held.Remove(key))
            {
                s_up.Add(key);
            }
        }

        /// <summary>Sets an axis such as "Mouse X"; it keeps its value until set again.</summary>
        public static void SetAxis(string axisName, float value)
        {
            s_axes[axisName] = value;
        }

        internal static void BeginFrame()
        {
        }

        internal static void EndFrame()
        {
            s_down.Clear();
            s_up.Clear();
        }

        internal static void ResetAll()
        {
            s_held.Clear();
            s_down.Clear();
            s_up.Clear();
            s_axes.Clear();
        }

        // ---- engine API ----

        public static bool GetKey(KeyCode key) { return s_held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return s_down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return s_up.Contains(key); }
        public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }

        public static float GetAxis(string axisName)
        {
            return s_axes.TryGetValue(axisName, out float v) ? v : 0f;
        }

        public static float GetAxisRaw(string axisName)
        {
            return GetAxis(axisName);
        }

        public static bool anyKey
        {
            get { return s_held.Count > 0; }
        }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
    }

    public enum CursorLockMode
    {
        None = 0,
        Locked = 1,
        Confined = 2,
    }

    public static class Cursor
    {
        public static CursorLockMode lockState { get; set; }
        public static bool visible { get; set; } = true;
    }

    public static class Application
    {
        static string s_streaming;

        static Application()
        {
            EngineLoop.Init();
        }

        /// <summary>"StreamingAssets" next to the program, unless the host or a test sets another folder.</summary>
        public static string streamingAssetsPath
        {
            get { return s_streaming ?? Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); }
            set { s_streaming = value; }
        }

        public static string dataPath
        {
            get { return Path.GetDirectoryName(streamingAssetsPath.TrimEnd('/', '\\')); }
        }

        public static string persistentDataPath
        {
            get { return dataPath; }
        }

        public static bool isPlaying
        {
            get { return true; }
        }

        public static bool isEditor
        {
            get { return false; }
        }

        /// <summary>Set by Quit; the host stops running frames when it sees it.</summary>
        public static bool quitRequested { get; private set; }

        /// <summary>Sends OnApplicationQuit to the scene's behaviours, as the engine does on quitting.</summary>
        public static void Quit()
        {
            quitRequested = true;
            EngineLoop.SendQuit();
        }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> s_assets = new Dictionary<string, Object>();

        /// <summary>
        /// Registers the asset that Load returns for this path (not engine API). A GameObject becomes a
        /// prefab: out of the scene, its components get no messages; Instantiate makes the live copies.
        /// </summary>
        public static void Register(string path, Object asset)
        {
            if (asset is GameObject go)
            {
                go.m_prefab = true;
            }
            s_assets[path] = asset;
        }

        /// <summary>The registered asset, or a blank placeholder (a prefab GameObject by default) named after the path's last part.</summary>
        public static Object Load(string path)
        {
            return Load(path, typeof(GameObject));
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        public static Object Load(string path, Type type)
        {
            if (s_assets.TryGetValue(path, out Object o) && o)
            {
                if (type.IsInstanceOfType(o))
                {
                    return o;
                }
                if (o is GameObject g && typeof(Component).IsAssignableFrom(type) && g.GetComponent(type) != null)
                {
                    return g.GetComponent(type);
                }
            }
            string n = path.Substring(path.LastIndexOf('/') + 1);
            Object placeholder;
            if (type == typeof(GameObject) || type == typeof(Object))
            {
                placeholder = EngineLoop.CreatePrefab(n);
            }
            else if (typeof(Component).IsAssignableFrom(type))
            {
                placeholder = EngineLoop.CreatePrefab(n).AddComponent(type);
            }
            else
            {
                placeholder = (Object)Object.NewInstance(type);
                placeholder.name = n;
            }
            if (!s_assets.ContainsKey(path) || !s_assets[path])
            {
                s_assets[path] = placeholder is Component pc ? pc.gameObject : placeholder;
            }
            return placeholder;
        }

        internal static void Clear()
        {
            s_assets.Clear();
        }

        public static void UnloadUnusedAssets()
        {
        }
    }
}
