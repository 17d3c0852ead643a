// Stand-in of the engine (Unity): the frame loop and the scene's object list. EngineLoop is not an
// engine API: it is the one call with which the host (or a test) runs a frame, and resets the scene.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class EngineLoop
    {
        static readonly List<GameObject> s_objects = new List<GameObject>();
        static readonly List<KeyValuePair<Object, float>> s_destroys = new List<KeyValuePair<Object, float>>();
        static bool s_guiUsed;
        static float s_fixedTime;

        static EngineLoop()
        {
            System.Text.Encoding.RegisterProvider(System.Text.CodePagesEncodingProvider.Instance);
        }

        /// <summary>Makes sure the runtime set-up (code pages such as GB2312) is done.</summary>
        public static void Init()
        {
        }

        /// <summary>
        /// Runs one frame: advances Time by deltaTime, calls Start on the components not yet started,
        /// then FixedUpdate (once per whole Time.fixedDeltaTime elapsed), Update, the tweens,
        /// LateUpdate, OnGUI, and last the due Destroys.
        /// </summary>
        public static void RunFrame(float deltaTime)
        {
            Time.Advance(deltaTime);
            Input.BeginFrame();

            List<MonoBehaviour> list = Behaviours();
            foreach (MonoBehaviour mb in list)
            {
                if (!mb.m_started && Runs(mb))
                {
                    mb.m_started = true;
                    mb.SendMessageNow("Start");
                }
            }
            // FixedUpdate as often as whole fixed steps fit into the time run so far.
            s_fixedTime += Time.deltaTime;
            while (Time.fixedDeltaTime > 0f && s_fixedTime + 1e-5f >= Time.fixedDeltaTime)
            {
                s_fixedTime -= Time.fixedDeltaTime;
                Call(list, "FixedUpdate");
            }
            Call(list, "Update");
            DG.Tweening.DOTween.Step(Time.deltaTime);
            Call(Behaviours(), "LateUpdate");
            if (s_guiUsed)
            {
                Call(Behaviours(), "OnGUI");
            }
            RunDestroys();
            Input.EndFrame();
        }

        /// <summary>
        /// Empties the scene for the next test: destroys every object and prefab now (OnDisable,
        /// OnDestroy), kills all tweens, forgets the registered resources and devices, and resets
        /// Time, Input and Cursor.
        /// </summary>
        public static void Reset()
        {
            foreach (GameObject go in s_objects.ToArray())
            {
                if (go.IsAlive && go.transform.m_parent == null)
                {
                    DestroyNow(go);
                }
            }
            s_objects.Clear();
            s_destroys.Clear();
            DG.Tweening.DOTween.KillAll();
            Time.ResetClock();
            s_fixedTime = 0f;
            Input.ResetAll();
            Resources.Clear();
            WebCamTexture.SetDevices();
            Microphone.SetDevices();
            Cursor.lockState = CursorLockMode.None;
            Cursor.visible = true;
        }

        internal static void SendQuit()
        {
            Call(Behaviours(), "OnApplicationQuit");
        }

        static bool Runs(MonoBehaviour mb)
        {
            return mb.IsAlive && mb.enabled && mb.m_gameObject != null && mb.m_gameObject.activeInHierarchy;
        }

        static void Call(List<MonoBehaviour> list, string message)
        {
            foreach (MonoBehaviour mb in list)
            {
                if (mb.m_started && Runs(mb))
                {
                    mb.SendMessageNow(message);
                }
            }
        }

        // The behaviours of all objects, each root's tree depth first, parents before children.
        static List<MonoBehaviour> Behaviours()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject go in s_objects.ToArray())
            {
                if (go.IsAlive && go.transform.m_parent == null && !go.m_prefab)
                {
                    Collect(go, list);
                }
            }
            return list;
        }

        static void Collect(GameObject go, List<MonoBehaviour> list)
        {
            foreach (Component c in go.m_components)
            {
                if (c is MonoBehaviour mb)
                {
                    list.Add(mb);
                }
            }
            foreach (Transform t in go.transform.m_children)
            {
                Collect(t.gameObject, list);
            }
        }

        /// <summary>
        /// Makes an empty prefab (not engine API): an object out of the scene, whose components (also
        /// on children parented to it) get no messages and are not found by Find; Instantiate copies it
        /// into the scene.
        /// </summary>
        public static GameObject CreatePrefab(string name)
        {
            GameObject go = new GameObject(name, false, false);
            go.m_prefab = true;
            Register(go);
            return go;
        }

        internal static void Register(GameObject go)
        {
            s_objects.Add(go);
        }

        internal static List<GameObject> AllObjects()
        {
            List<GameObject> list = new List<GameObject>();
            foreach (GameObject go in s_objects)
            {
                if (go.InScene)
                {
                    list.Add(go);
                }
            }
            return list;
        }

        // ---- lifecycle state ----

        /// <summary>Awake on first activation, then OnEnable or OnDisable as the component's active state changes.</summary>
        internal static void RefreshBehaviour(MonoBehaviour mb)
        {
            if (!mb.IsAlive || mb.m_gameObject == null || !mb.m_gameObject.InScene)
            {
                return;
            }
            bool active = mb.m_gameObject.activeInHierarchy;
            if (active && !mb.m_awoken)
            {
                mb.m_awoken = true;
                if (FindsGui(mb))
                {
                    s_guiUsed = true;
                }
                mb.SendMessageNow("Awake");
                if (!mb.IsAlive)
                {
                    return;
                }
            }
            bool on = mb.m_gameObject.activeInHierarchy && mb.enabled;
            if (on && !mb.m_onEnabled)
            {
                mb.m_onEnabled = true;
                mb.SendMessageNow("OnEnable");
            }
            else if (!on && mb.m_onEnabled)
            {
                mb.m_onEnabled = false;
                mb.SendMessageNow("OnDisable");
            }
        }

        static bool FindsGui(MonoBehaviour mb)
        {
            return MonoBehaviour.FindMessage(mb.GetType(), "OnGUI") != null;
        }

        internal static void RefreshTree(GameObject go)
        {
            if (!go.IsAlive)
            {
                return;
            }
            foreach (Component c in go.m_components.ToArray())
            {
                if (c is MonoBehaviour mb)
                {
                    RefreshBehaviour(mb);
                }
            }
            foreach (Transform t in go.transform.m_children.ToArray())
            {
                RefreshTree(t.gameObject);
            }
        }

        // ---- destroy ----

        internal static void ScheduleDestroy(Object obj, float due)
        {
            s_destroys.Add(new KeyValuePair<Object, float>(obj, due));
        }

        static void RunDestroys()
        {
            List<KeyValuePair<Object, float>> due = new List<KeyValuePair<Object, float>>();
            for (int i = 0; i < s_destroys.Count; i++)
            {
                if (s_destroys[i].Value <= Time.time + 1e-5f)
                {
                    due.Add(s_destroys[i]);
                    s_destroys.RemoveAt(i);
                    i--;
                }
            }
            foreach (KeyValuePair<Object, float> kv in due)
            {
                if (kv.Key.IsAlive)
                {
                    DestroyNow(kv.Key);
                }
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is GameObject go)
            {
                if (go.transform.m_parent != null)
                {
                    go.transform.m_parent.m_children.Remove(go.transform);
                }
                DestroyTree(go);
                go.transform.m_parent = null;
            }
            else if (obj is Component c)
            {
                if (c is Transform && c.m_gameObject != null)
                {
                    DestroyNow(c.m_gameObject);
                    return;
                }
                DestroyComponent(c);
                if (c.m_gameObject != null)
                {
                    c.m_gameObject.m_components.Remove(c);
                }
            }
            else
            {
                obj.m_destroyed = true;
            }
        }

        static void DestroyTree(GameObject go)
        {
            foreach (Component c in go.m_components.ToArray())
            {
                DestroyComponent(c);
            }
            foreach (Transform t in go.transform.m_children.ToArray())
            {
                DestroyTree(t.gameObject);
            }
            go.m_destroyed = true;
            s_objects.Remove(go);
        }

        static void DestroyComponent(Component c)
        {
            if (!c.IsAlive)
            {
                return;
            }
            if (c is MonoBehaviour mb)
            {
                if (mb.m_onEnabled)
                {
                    mb.m_onEnabled = false;
                    mb.SendMessageNow("OnDisable");
                }
                if (mb.m_awoken)
                {
                    mb.SendMessageNow("OnDestroy");
                }
            }
            c.m_destroyed = true;
        }
    }

    public static class Time
    {
        /// <summary>Seconds of the last frame; the frame loop sets it, and a test may set it too.</summary>
        public static float deltaTime { get; set; }
        public static float time { get; set; }
        public static float unscaledDeltaTime { get; set; }
        public static float unscaledTime { get; set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; set; }

        /// <summary>The frame loop's unscaled clock: the sum of the frames' seconds.</summary>
        public static float realtimeSinceStartup
        {
            get { return unscaledTime; }
        }

        public static float timeSinceLevelLoad
        {
            get { return time; }
        }

        internal static void Advance(float dt)
        {
            unscaledDeltaTime = dt;
            unscaledTime += dt;
            deltaTime = dt * timeScale;
            time += deltaTime;
            frameCount++;
        }

        internal static void ResetClock()
        {
            deltaTime = 0f;
            time = 0f;
            unscaledDeltaTime = 0f;
            unscaledTime = 0f;
            timeScale = 1f;
        }
    }
}
