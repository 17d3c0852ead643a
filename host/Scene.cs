using System.Collections.Generic;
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

        LoginWidget login = Child(canvas, "LoginWidget").AddComponent<LoginWidget>();
        login.btnLogin = Child(login.gameObject, "BtnLogin").AddComponent<UIButton>();
        login.labelLogin = Child(login.btnLogin.gameObject, "Label").AddComponent<UILabel>();
        login.labelLogin.text = "Login";
        login.dropRobotID = Child(login.gameObject, "DropRobotID").AddComponent<UIPopupList>();
        login.dropRobotID.items = new List<string>
        {
            "Red 1", "Red 2", "Red 3", "Red 4", "Red 5", "Red 6",
            "Blue 1", "Blue 2", "Blue 3", "Blue 4", "Blue 5", "Blue 6",
        };
        login.popRobotId = Child(login.dropRobotID.gameObject, "Label").AddComponent<UILabel>();
        login.imgSig = Child(login.gameObject, "Sig").AddComponent<UISprite>();
        login.textLoginStatus = Child(login.gameObject, "Status").AddComponent<UILabel>();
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
        panel.prefabWarningLevel1 = Prefab("WarningLevel1");
        panel.prefabWarningLevel2 = Prefab("WarningLevel2");
        panel.prefabWarningLevel2_2 = Prefab("WarningLevel2_2");
        panel.prefabWarningLevel3_5s = Prefab("WarningLevel3_5s");
        panel.prefabWarningLevel3_10s = Prefab("WarningLevel3_10s");
        panel.smallRunePrefab = Prefab("SmallRune");
        panel.bigRunePrefab = Prefab("BigRune");
        panel.CheckMouse = Prefab("CheckMouse");
        panel.textfps = Child(battle, "FPS").AddComponent<UILabel>();
        panel.CustomUISprite = new Sprite();
        state.prefabReady = Prefab("Ready");
        state.prefabPreparing = Prefab("Preparing");
        state.prefabSelfchecking = Prefab("Selfchecking");
        state.prefabFreeze = Prefab("Freeze");
        state.prefabFighting = Prefab("Fighting");
        DeathMaskMgr masks = Child(battle, "MaskLayer").AddComponent<DeathMaskMgr>();
        masks.parentLayer = masks.transform;
        masks.prefabFoulOutWidget = Prefab("FoulOut");
        masks.prefabWaitRescueWidget = Prefab("WaitRescue");
        masks.prefabRescuingWidget = Prefab("Rescuing");
        masks.prefabReviveMask = Prefab("Revive");
        BuildHud(panel);
        return panel;
    }

    /// <summary>
    /// What the operator does in the login widget: picks the seat (1-6 red, 11-16 blue) and presses
    /// the button.
    /// </summary>
    public static void LoginSeat(GameObject canvas, int seat)
    {
        LoginWidget login = canvas.GetComponentInChildren<LoginWidget>();
        login.popRobotId.text = seat > 10 ? "Blue " + (seat - 10) : "Red " + seat;
        EventDelegate.Execute(login.btnLogin.onClick);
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
