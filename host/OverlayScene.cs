using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The scene's overlays and settings: the phase, warning, rune, death-mask and result prefabs with
/// their widgets, the settings panel with its pages, and the scene objects the code finds
/// (RobotInput, the microphone, the popup widget, the level badge, the serial port manager).
/// </summary>
public static partial class Scene
{
    /// <summary>The pages of the settings panel, in the order of its labels.</summary>
    public const int LoginPage = 0, AimPointPage = 1, MouseSensitivePage = 2, CustomPage = 4, VideoCapPage = 5, RCSerialPage = 6;

    /// <summary>Scene objects beside the canvas, which is NGUI's root panel.</summary>
    static void BuildSceneObjects(GameObject canvas)
    {
        canvas.AddComponent<UIPanel>();
        new GameObject("RobotInput").AddComponent<RobotInput>();
        GameObject microphone = new GameObject("Microphone");
        microphone.AddComponent<AudioSource>();
        microphone.AddComponent<MicrophoneOn>();
        // The remote control's port status is taken from the first frame on.
        _ = SerialPortManager.Instance;
    }

    static void BuildOverlays(BattlePanel panel, BattleState state)
    {
        // Each phase overlay carries the widget named for its phase; none is named for the ready one.
        state.prefabReady = Prefab("Ready");
        state.prefabPreparing = Wired<PreparingWidget>("Preparing").gameObject;
        state.prefabSelfchecking = Wired<SelfCheckingWidget>("Selfchecking").gameObject;
        state.prefabFreeze = Wired<FreezeWidget>("Freeze").gameObject;
        state.prefabFighting = Wired<FightingWidget>("Fighting").gameObject;

        // Warnings last the seconds their names give, 5 where none is given.
        panel.prefabWarningLevel1 = Warning("WarningLevel1", 5, "一级警告");
        panel.prefabWarningLevel2 = Warning("WarningLevel2", 5, "二级警告");
        panel.prefabWarningLevel2_2 = Warning("WarningLevel2_2", 5, "二级警告");
        panel.prefabWarningLevel3_5s = Warning("WarningLevel3_5s", 5, "三级警告");
        panel.prefabWarningLevel3_10s = Warning("WarningLevel3_10s", 10, "三级警告");
        // The rune banners are popup items, the widget named for the small and big rune.
        panel.smallRunePrefab = WithImage<MiddlePopupItem>("SmallRune");
        panel.bigRunePrefab = WithImage<MiddlePopupItem>("BigRune");

        MiddlePopupWidget popup = Child(panel.transform.Find("BattlePanelWigets").gameObject, "MiddlePopupWidget").AddComponent<MiddlePopupWidget>();
        popup.prefPopupItem = WithImage<MiddlePopupItem>("MiddlePopupItem");
        MiddlePopupFirstBlood firstBlood = Wired<MiddlePopupFirstBlood>("MiddlePopupFirstBlood");
        // A first blood of ours in green, of the enemy's in red.
        firstBlood.colorFriendMainText = firstBlood.colorFriendDetailText = Color.green;
        firstBlood.colorEnemyMainText = firstBlood.colorEnemyDetailText = Color.red;
        popup.prefPopupFirstBlood = firstBlood.gameObject;
        popup.prefPopupWarning = Wired<MiddlePopupWarning>("MiddlePopupWarning").gameObject;
        panel.middlePopupWidget = popup;
        // The level badge stands where the factory's left-side RobotLevelWidget would.
        Wire(Child(panel.transform.Find("LeftSlice").gameObject, "RobotLevelWidget").AddComponent<RobotInfo>());

        // Each mask carries the component named for its prefab (waiting for rescue: MaskWaitHelp) and the text of its sub-state.
        DeathMaskMgr masks = Child(panel.gameObject, "MaskLayer").AddComponent<DeathMaskMgr>();
        masks.parentLayer = masks.transform;
        FoulOutMask foulOut = Wired<FoulOutMask>("FoulOut");
        foulOut.mainString = "罚下";
        foulOut.subString = "不可复活";
        masks.prefabFoulOutWidget = foulOut.gameObject;
        MaskWaitHelp waitRescue = Wired<MaskWaitHelp>("WaitRescue");
        waitRescue.label = "可复活";
        masks.prefabWaitRescueWidget = waitRescue.gameObject;
        RescueMask rescuing = Wired<RescueMask>("Rescuing");
        rescuing.textRescue.text = "正在复活";
        masks.prefabRescuingWidget = rescuing.gameObject;
        masks.prefabReviveMask = Wired<RebirthMask>("Revive").gameObject;

        // The result effects fade in and out by themselves.
        foreach (string effect in new[] { "ValidatePanel/VictoryEffect", "ValidatePanel/DefeatedEffect", "ValidatePanel/TieEffect", "ResultPrefab/TieEffect" })
        {
            Resources.Register("Prefabs/UI/" + effect, WithImage<ShowResultImage>(effect.Substring(effect.IndexOf('/') + 1)));
        }
        BuildSettingsPanel();
    }

    static GameObject Warning(string name, int seconds, string title)
    {
        WarningMask mask = Wired<WarningMask>(name);
        mask.freezeTime = seconds;
        mask.mainString = title;
        mask.subString = "{0}";
        return mask.gameObject;
    }

    static GameObject WithImage<T>(string name) where T : Component
    {
        GameObject prefab = Wired<T>(name).gameObject;
        prefab.AddComponent<Image>();
        return prefab;
    }

    /// <summary>
    /// The settings panel: one button per page under "Buttons" (ButtonClick finds the panel two levels
    /// up), the pages hidden, each holding the widgets its label names.
    /// </summary>
    static void BuildSettingsPanel()
    {
        SetModulePanel settings = Register<SetModulePanel>("Prefabs/UI/SetModulePanel/SetModulePanel");
        GameObject buttons = Child(settings.gameObject, "Buttons");
        string[] pages = { "Login", "AimPoint", "MouseSensitive", "Volume", "Custom", "VideoCap", "RCSerial" };
        settings.objList = new GameObject[pages.Length];
        List<Button> buttonList = new List<Button>();
        for (int i = 0; i < pages.Length; i++)
        {
            settings.objList[i] = Child(settings.gameObject, pages[i]);
            settings.objList[i].SetActive(false);
            buttonList.Add(PageButton(buttons, pages[i], i));
        }
        // One widget holds the custom panel and the custom UI (its tip1, tip2): both labels open its page.
        buttonList.Add(PageButton(buttons, "CustomUI", CustomPage));
        settings.btnList = buttonList.ToArray();

        // The referee server's link: the seat login and the multicast listen.
        LoginWidget login = (LoginWidget)Wire(Child(settings.objList[LoginPage], "LoginWidget").AddComponent<LoginWidget>());
        login.labelLogin.text = "Login";
        login.dropRobotID.items = new List<string>
        {
            "Red 1", "Red 2", "Red 3", "Red 4", "Red 5", "Red 6",
            "Blue 1", "Blue 2", "Blue 3", "Blue 4", "Blue 5", "Blue 6",
        };
        // The list's pick names the seat in the label beside it, which the login reads.
        login.dropRobotID.onChange.Add(new EventDelegate(login.popRobotId.SetCurrentSelection));
        UDPWidget udp = (UDPWidget)Wire(Child(settings.objList[LoginPage], "UDPWidget").AddComponent<UDPWidget>());
        Child(udp.btnStartListen.gameObject, "Text").AddComponent<Text>().text = "StartListen";
        // The aim point's page: the sight and the gun type it is drawn for.
        Wire(Child(settings.objList[AimPointPage], "SightWidget").AddComponent<SightWidght>());
        Wire(Child(settings.objList[AimPointPage], "GunTypeWidget").AddComponent<GunTypeWidget>());
        Wire(Child(settings.objList[MouseSensitivePage], "MouseSensitiveWidget").AddComponent<MouseSensitiveWidget>());
        CustomSettingWidget custom = Child(settings.objList[CustomPage], "CustomSettingWidget").AddComponent<CustomSettingWidget>();
        CustomWidget customWidget = Wired<CustomWidget>("CustomWidget");
        customWidget.greenPre.AddComponent<UISprite>().spriteName = "green";
        customWidget.redPre.AddComponent<UISprite>().spriteName = "red";
        custom.prefabCustomWidget = customWidget.gameObject;
        Wire(custom);
        Wire(Child(settings.objList[VideoCapPage], "VideoCaptureWidget").AddComponent<VideoCaptureWidget>());
        Wire(Child(settings.objList[RCSerialPage], "PortWidget").AddComponent<PortWidget>());
    }

    static Button PageButton(GameObject buttons, string page, int id)
    {
        GameObject go = Child(buttons, "Btn" + page);
        go.AddComponent<Image>();
        ButtonClick click = go.AddComponent<ButtonClick>();
        click.buttonID = id;
        Button button = go.AddComponent<Button>();
        button.onClick.AddListener(click.OnBtnClick);
        return button;
    }

    /// <summary>
    /// What the operator does to reach a settings page: P opens the panel, the page's button shows
    /// the page.
    /// </summary>
    public static SetModulePanel OpenSettingsPage(GameObject canvas, int page)
    {
        SetModulePanel settings = canvas.GetComponentInChildren<BattlePanel>().modulePanel.GetComponent<SetModulePanel>();
        if (!settings.gameObject.activeSelf)
        {
            PressKey(KeyCode.P);
        }
        if (!settings.objList[page].activeSelf)
        {
            settings.btnList[page].onClick.Invoke();
            EngineLoop.RunFrame(0f);
        }
        return settings;
    }

    /// <summary>
    /// What the operator does to log in: in the settings panel's login page, picks the seat in the list (1-6
    /// red, 11-16 blue), presses the button, and closes the panel with P.
    /// </summary>
    public static void LoginSeat(GameObject canvas, int seat)
    {
        LoginWidget login = OpenSettingsPage(canvas, LoginPage).GetComponentInChildren<LoginWidget>();
        login.dropRobotID.value = seat > 10 ? "Blue " + (seat - 10) : "Red " + seat;
        EventDelegate.Execute(login.btnLogin.onClick);
        PressKey(KeyCode.P);
    }

    static void PressKey(KeyCode key)
    {
        Input.SetKey(key, true);
        EngineLoop.RunFrame(0f);
        Input.SetKey(key, false);
        EngineLoop.RunFrame(0f);
    }
}
