using System.Reflection;
using UnityEngine;

/// <summary>
/// Builds the scene's objects with the client's components and the values a scene file would give
/// them in the inspector. Prefabs the code looks a component up on carry that component; art and
/// everything else are blank placeholders.
/// </summary>
public static partial class Scene
{
    public static GameObject Build()
    {
        new GameObject("GameManager").AddComponent<GameManager>();
        GameObject record = new GameObject("Record");
        record.AddComponent<GameProcComponent>();
        record.AddComponent<GameResultComponent>();
        BuildSimulator();

        GameObject canvas = new GameObject("Canvas");
        MainCanvas mainCanvas = canvas.AddComponent<MainCanvas>();
        mainCanvas.videoPanel = Prefab<VideoPanel>("VideoPanel");
        mainCanvas.videoPanel.GetComponent<VideoPanel>().rawImage = mainCanvas.videoPanel.AddComponent<UITexture>();
        mainCanvas.videoPanel2019 = Prefab<VideoPanel2019>("VideoPanel2019");
        // The video link's picture is the UDP video plug-in's texture.
        mainCanvas.videoPanel2019.AddComponent<UseRenderingPlugin>().img = mainCanvas.videoPanel2019.AddComponent<UITexture>();
        mainCanvas.videoPanelOptimized = Prefab<VideoPanelOptimized>("VideoPanelOptimized");
        mainCanvas.videoPanelOptimized.GetComponent<VideoPanelOptimized>().img = mainCanvas.videoPanelOptimized.AddComponent<UITexture>();
        mainCanvas.videoPanelSumulator = Prefab("VideoPanelSimulator");
        mainCanvas.prefGMGround = Prefab("GMGround");
        canvas.AddComponent<UIManager>().mainCanvas = canvas;
        canvas.AddComponent<UILoginManager>();

        BuildSceneObjects(canvas);
        return canvas;
    }

    /// <summary>
    /// The in-match HUD under the canvas: "BattlePanel" with BattlePanel, BattleState and DeathMaskMgr,
    /// the layers and the objects the widget factory finds, and the prefabs the code loads by path and
    /// takes a component from.
    /// </summary>
    public static BattlePanel BuildBattlePanel(GameObject canvas)
    {
        GameObject battle = Child(canvas, "BattlePanel");
        BattlePanel panel = battle.AddComponent<BattlePanel>();
        BattleState state = battle.AddComponent<BattleState>();
        foreach (string name in new[] { "BattlePanelWigets", "LeftSlice", "RightSlice" })
        {
            Child(battle, name);
        }
        panel.bloodLayer = Child(battle, "BloodLayer").transform;
        panel.heatLayer = Child(battle, "HeatLayer").transform;
        panel.warningLayer = Child(battle, "WarningLayer").transform;
        panel.CheckMouse = Prefab("CheckMouse");
        panel.textfps = Child(battle, "FPS").AddComponent<UILabel>();
        panel.CustomUISprite = new Sprite();
        BuildOverlays(panel, state);
        BuildHud(panel);
        return panel;
    }

    static GameObject Child(GameObject parent, string name)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        return go;
    }

    static GameObject Prefab(string name)
    {
        return EngineLoop.CreatePrefab(name);
    }

    static GameObject Prefab<T>(string name) where T : Component
    {
        GameObject prefab = EngineLoop.CreatePrefab(name);
        prefab.AddComponent<T>();
        return prefab;
    }

    /// <summary>A prefab carrying T, wired (Wire), that Resources.Load gives for this path.</summary>
    public static T Register<T>(string path) where T : Component
    {
        T c = Wired<T>(path.Substring(path.LastIndexOf('/') + 1));
        Resources.Register(path, c.gameObject);
        return c;
    }

    /// <summary>A prefab carrying T, wired (Wire).</summary>
    public static T Wired<T>(string name) where T : Component
    {
        return (T)Wire(EngineLoop.CreatePrefab(name).AddComponent<T>());
    }

    /// <summary>
    /// Sets the unset references of a component as its prefab holds them: a transform or component
    /// field gets a child of the field's name (carrying that component, itself wired when it is one
    /// of the program's own), a GameObject field a blank prefab, a Sprite field a blank sprite.
    /// </summary>
    public static Component Wire(Component c)
    {
        foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            if (f.GetValue(c) != null)
            {
                continue;
            }
            if (f.FieldType == typeof(GameObject))
            {
                f.SetValue(c, Prefab(f.Name));
            }
            else if (f.FieldType == typeof(Sprite))
            {
                f.SetValue(c, new Sprite());
            }
            else if (f.FieldType == typeof(Transform))
            {
                f.SetValue(c, Child(c.gameObject, f.Name).transform);
            }
            else if (typeof(Component).IsAssignableFrom(f.FieldType))
            {
                Component part = Child(c.gameObject, f.Name).AddComponent(f.FieldType);
                f.SetValue(c, part.GetType().Assembly == typeof(BattlePanel).Assembly ? Wire(part) : part);
            }
        }
        return c;
    }
}
