/*
 * Runs the in-match HUD of the client. Start builds the widgets and overlay panels, registers one
 * handler per protocol message with a notifier, and sets up a vector-drawing canvas for
 * server-sent custom graphics. Most handlers copy fields from the received proto into the
 * ClientDataManager singleton, which other widgets read; a few show messages, warnings or hit
 * effects directly. Update handles the panel hotkeys and runs a 2-second heartbeat watchdog that
 * every ServerSync resets. While LoginStatus is 1 it also sends a speed report every 0.5 s, and it
 * counts frames. Custom graphics go from OnCommunication into DrawCustomUI, which edits per-layer
 * dictionaries and sets UI_Change; Fresh_UI rebuilds every shape from those dictionaries on the
 * next 0.3 s tick.
 */
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Runtime.InteropServices;
using System.Text;
using Vectrosity;

/// <summary>
/// Scene-level singleton: Awake stores this component in m_instance, so if several instances wake,
/// Instance returns the last one.
/// </summary>
public class BattlePanel : MonoBehaviour {
    // 主画布
    private MainCanvas mainCanvas;
    // 受击传感器的伤害层
    public Transform bloodLayer;
    // 裁判系统伤害
    public Transform heatLayer;

    // 其他面板
    private bool m_modulePanelActive;
    [HideInInspector]
    public GameObject modulePanel;
    [HideInInspector]
    public GameObject tabPanel;
    [HideInInspector]
    public GameObject helpPanel;
    [HideInInspector]
    public GameObject supplyPanel;
    [HideInInspector]
    public GameObject supplyWithoutExportButtonPanel;

    // 死机序列
    [HideInInspector]
    public RobotDeathSequence destroySeq;
    // 结算序列
    [HideInInspector]
    public ResultSequence m_resultSeq;

    // 神符预置物
    public GameObject smallRunePrefab;
    public GameObject bigRunePrefab;

    // 预警提示预置物
    public GameObject prefabWarningLevel1;
    public GameObject prefabWarningLevel2;
    public GameObject prefabWarningLevel2_2;
    public GameObject prefabWarningLevel3_5s;
    public GameObject prefabWarningLevel3_10s;
    // 预警提示canvas
    public Transform warningLayer;

    // 挂件
    public BuffWidget buffWidget;

    // 基地受到攻击Tips
    public MiddlePopupWidget middlePopupWidget;

    // 警告Tips
    public WarningWidget warningWidget;

    // 受击提示
    public HitHintWidget hitHintWidget;

    // 左上角消息提示
    public MessageWidget msgWidget;

    // 基地血条
    private HorizontalHPSlider red_horizontalHPSlider;
    private HorizontalHPSlider blue_horizontalHPSlider;
    //准星
    public GameObject CheckMouse;


    // 过热遮罩
    private OverHeatMask overHeatMaskWidget;


    // 发送心跳计时
    private float m_heartTime = 0f;
    // Tuchuan计时
    private float m_tuchuanTimer = 0f;
    /// <summary>
    /// Length in seconds of each FPS sampling window; Update recomputes fps once
    /// realtimeSinceStartup passes lastInterval plus this value.
    /// </summary>
    private float updateInterval = 0.5F;

    /// <summary>
    /// Real time at which the current FPS window began; it starts at zero, so the first window is
    /// measured from startup.
    /// </summary>
    private double lastInterval;
    /// <summary>
    /// Frames counted since lastInterval; Update resets it to zero each time it publishes a new fps
    /// value.
    /// </summary>
    private int frames;
    private float fps;
    /// <summary>
    /// Label that receives the fps figure as plain text at the end of every sampling window.
    /// </summary>
    public UILabel textfps;


    // 数据管理器
    private ClientDataManager m_data;
    [HideInInspector]
    public BattleState battleState;
    private UIWidgetFactory m_uiFactory;

    private int m_robotSubDeathType;

    private GameObject m_RelivingWidget;
    private GameObject m_airPlaneWidget;
    private GameObject m_shootWidget;
    
    /// <summary>
    /// Palette indexed by the color field of custom UI shapes. Slot 0 holds the team colour, and
    /// the slots after it are yellow, green, orange, purple, pink, cyan, black and white, nine
    /// entries in all. Fresh_UI skips any shape whose colour index falls outside this list.
    /// </summary>
    private List<Color> UI_Color;

    /// <summary>
    /// Fills slot 0 only until the first DrawCustomUI call. That call writes red or blue into the
    /// list slot, not into this field, so this field keeps its default value.
    /// </summary>
    private Color UI_color_main;
    private Color UI_color_red = new Color(1.0f, 0.27058825f, 0.27058825f,1f);
    private Color UI_color_blue = new Color(0.18039216f, 0.65882355f, 0.8745098f,1f);
    private Color UI_color_yellow = new Color(1f, 0.93333334f, 0.27058825f, 1f);
    private Color UI_color_green = new Color(0.65882355f, 0.99215686f, 0.1764706f, 1f);
    private Color UI_color_orange = new Color(1f, 0.6392157f, 0.03137255f, 1f);
    private Color UI_color_purple = new Color(0.9411765f, 0.16078432f, 0.96862745f, 1f);
    private Color UI_color_pink = new Color(1f, 0.39215687f, 0.5568628f, 1f);
    private Color UI_color_cyan = new Color(0.27058825f, 1f, 0.9529412f, 1f);
    private Color UI_color_black = new Color(0f, 0f, 0f, 1f);
    private Color UI_color_white = new Color(1f, 1f, 1f, 1f);

    /// <summary>
    /// Seconds between checks of UI_Change in Update; a redraw happens on one of these ticks, not
    /// at the moment a shape arrives.
    /// </summary>
    private float Fresh_UI_Interval = 0.3f;
    /// <summary>
    /// Number of layer dictionaries in Custom_UI. Valid layers run from 0 to 9, and DrawCustomUI
    /// returns early for any other layer unless the operation is a clear-all.
    /// </summary>
    private int MAX_CustomUI_Layer = 10;
    int screen_width;
    int screen_height;
    public GameObject VectorLine_Canvas;
    private UnityEngine.UI.Mask Custom_UI_Mask;
    private UnityEngine.UI.Image Custom_UI_Image;
    /// <summary>
    /// Cap on the total number of shapes across all layers. Adds beyond it are dropped silently,
    /// while replacements of existing names still go through.
    /// </summary>
    int Max_CustomUINum = 200;
    /// <summary>
    /// Set by every DrawCustomUI call that gets past the layer check, and cleared at the end of
    /// Fresh_UI.
    /// </summary>
    private bool UI_Change = false;
    /// <summary>
    /// Accumulates deltaTime toward Fresh_UI_Interval; the interval is subtracted rather than
    /// zeroed so the leftover carries over to the next tick.
    /// </summary>
    private float UI_curtime = 0f;
    public Sprite CustomUISprite;
    /// <summary>
    /// Ratio of the screen size at Start to a 1920x1080 reference, used to map incoming shape
    /// coordinates to pixels. For example, a 1280x720 screen gives 0.6667 for both.
    /// </summary>
    float width_scale;
    float height_scale;
    /// <summary>
    /// One dictionary per layer. Each is keyed by the hex text of a shape's graphic_name bytes and
    /// holds the last CustomUIData received for that name.
    /// </summary>
    List<Dictionary<string, CustomUIData>> Custom_UI;
    /// <summary>
    /// Running total of shapes in all layers. DrawCustomUI keeps it in step with adds, deletes and
    /// clears, and compares it against Max_CustomUINum.
    /// </summary>
    private int m_customUINum;

    private static BattlePanel m_instance;
    public static BattlePanel Instance {
        get { return m_instance; }
    }

    private void Awake() {
        m_instance = this; 
    }

    /// <summary>
    /// Notifier bound to ThreadPool.MainLoop; every protocol handler of this class is registered
    /// through it in Start.
    /// </summary>
    private INotifier notifier;

    // Use this for initialization
    void Start() {
        
        // The order of the Add calls fixes the colour ids that shapes refer to, so inserting a
        // colour in the middle shifts every later id.
        UI_Color = new List<Color>();
        UI_Color.Add(UI_color_main);
        UI_Color.Add(UI_color_yellow);
        UI_Color.Add(UI_color_green);
        UI_Color.Add(UI_color_orange);
        UI_Color.Add(UI_color_purple);
        UI_Color.Add(UI_color_pink);
        UI_Color.Add(UI_color_cyan);
        UI_Color.Add(UI_color_black);
        UI_Color.Add(UI_color_white);
        // The layer dictionaries must exist before InitDrawCustomUICanvas, which draws and clears
        // through them.
        Custom_UI = new List<Dictionary<string, CustomUIData>>();
        for (int k = 0; k < MAX_CustomUI_Layer; k++)
            Custom_UI.Add(new Dictionary<string, CustomUIData>());
        
        m_data = ClientDataManager.Instance;
        // Created before any AddEvent call below, which all go through this notifier.
        notifier = new Notifier(ThreadPool.MainLoop);

        // UI工厂
        m_uiFactory = UIWidgetFactory.Instance;

        // 战场面板
        tabPanel = UIWidgetFactory.CreateTabPanel();

        // 帮助面板
        helpPanel = UIWidgetFactory.CreateHelpPanel();

        // 补给站面板
        supplyPanel = UIWidgetFactory.CreateSuppyPanel();

        // MCU面板
        modulePanel = UIWidgetFactory.CreateSetModulePanel();
       

        // 成品模块
        CreateMainUI();

        // The screen size is read once, so later resolution changes do not alter the scales used
        // for custom UI.
        screen_width = Screen.width;
        screen_height = Screen.height;

        // These two scales are computed before InitDrawCustomUICanvas, which divides by them to
        // size the vector canvas.
        width_scale = (float)screen_width / 1920.0f;
        height_scale = (float)screen_height / 1080.0f;
        mainCanvas = GetComponentInParent<MainCanvas>();
        // These lookups come after CreateMainUI. GameObject.Find returns null when no active
        // object has the name, and GetComponent on that null would throw here.
        var red= GameObject.Find("RedBaseHP(Clone)");
        var blue = GameObject.Find("BlueBaseHP(Clone)");
        red_horizontalHPSlider = red.GetComponent<HorizontalHPSlider>();
        blue_horizontalHPSlider = blue.GetComponent<HorizontalHPSlider>();
        

        m_modulePanelActive = false;
        // 加载BUFF配置表
        BuffConfig.LoadConfig(Path.Combine(Application.streamingAssetsPath, "Config/BuffConfig.csv"));
        //隐藏鼠标
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;

        // Needs UI_Color, Custom_UI and both scales, which are all set above.
        InitDrawCustomUICanvas();

        // 注册协议消息
        notifier.AddEvent(ProtoDef.ServerSyncAck, OnServerSync);
        notifier.AddEvent(ProtoDef.ServerBaseSyncAck, OnServerBaseSync);
        notifier.AddEvent(ProtoDef.FirstSyncAck, OnFirstSync);
        notifier.AddEvent(ProtoDef.CurGameProgressAck, OnCurGameProgress);
        notifier.AddEvent(ProtoDef.TeamNameAndLogoAck, OnTeamInfoAck);
        notifier.AddEvent(ProtoDef.HitNotify, OnHitNotify);
        notifier.AddEvent(ProtoDef.WarningAck, OnServerWarning);
        notifier.AddEvent(ProtoDef.OverLimit, OnOverLimit);
        notifier.AddEvent(ProtoDef.WeaponFire, OnWeaponFireNotify);
        notifier.AddEvent(ProtoDef.ResultDataAck, OnResultDataInfo);
        notifier.AddEvent(ProtoDef.JudgeMessage, OnJudgeMsg);
        notifier.AddEvent(ProtoDef.RobotStatusNotifiy, OnRobotStatusNotify);
        notifier.AddEvent(ProtoDef.RuneSyncAck, OnAttackRuneSync);
        notifier.AddEvent(ProtoDef.RuneNotify, OnRuneNotify);
        notifier.AddEvent(ProtoDef.MapOffsetAck, OnMapAngleOffset);
        notifier.AddEvent(ProtoDef.ClientVersionQuery, OnVersionQuery);

        // 状态转换事件
        battleState = BattleState.Instance;

        // Byte-payload messages between robots, the server and the student PC are routed by the
        // two handlers registered here.
        notifier.AddEvent(ProtoDef.ServerToClient, OnCommunicationByServer);
        notifier.AddEvent(ProtoDef.StudentPCToClient, OnCommunicationByStudentPC);

        notifier.AddEvent(ProtoDef.UpdateSupplyDataSync, OnSupplySync);
        notifier.AddEvent(ProtoDef.ElevatorNotify, OnElevatorNotify);

        notifier.AddEvent(ProtoDef.ChatAck, OnChatAck);
        notifier.AddEvent(ProtoDef.ShowMessage, OnShowMessage);

        notifier.AddEvent(ProtoDef.SundryInfoSync, OnSundrySync);

		// 时延测试服务
		notifier.AddEvent(ProtoDef.TestTimeDelayClientData, OnServerToClientCommNotify);
		notifier.AddEvent(ProtoDef.TestTimeDelayClientComplete, OnServerToClientCommComplete);
    }
    // Update is called once per frame
    void Update() {
        // 按下P
        if (Input.GetKeyDown(KeyCode.P) && mainCanvas.gmGroundEntity == null) {
            // If a ValidatePanel exists, the return ends the whole Update for this frame, so the
            // heartbeat, speed report, FPS count and custom UI tick below also wait.
            ValidatePanel validator = FindObjectOfType<ValidatePanel>();
            if (validator != null) {
                return;
            }

            // m_modulePanelActive mirrors whether modulePanel is shown. Every path below that
            // hides the panel also clears the flag, so the next P press opens it.
            if (!m_modulePanelActive) {
                modulePanel.SetActive(true);
                m_modulePanelActive = true;
                // The cursor is freed so the panel can be clicked, and the other three panels are
                // closed so only one overlay is visible.
                Cursor.lockState = CursorLockMode.None;
                Cursor.visible = true;

                tabPanel.SetActive(false);
                helpPanel.SetActive(false);
                supplyPanel.SetActive(false);
            } else {
                modulePanel.SetActive(false);
                m_modulePanelActive = false;
                Cursor.lockState = CursorLockMode.Locked;
                Cursor.visible = false;
            }
        }

        // 按下F1
        if (Input.GetKeyDown(KeyCode.F1) && mainCanvas.gmGroundEntity == null) {
            ValidatePanel validator = FindObjectOfType<ValidatePanel>();
            if (validator != null) {
                return;
            }
            tabPanel.SetActive(false);
            m_modulePanelActive = false;
            modulePanel.SetActive(false);

            supplyPanel.SetActive(false);

            helpPanel.SetActive(true);
        }
        // 松开F1
        if (Input.GetKeyUp(KeyCode.F1) && mainCanvas.gmGroundEntity == null) {
            helpPanel.SetActive(false);
        }

        // 按下O
        if (Input.GetKeyDown(KeyCode.O) && mainCanvas.gmGroundEntity == null) {
            ValidatePanel validator = FindObjectOfType<ValidatePanel>();
            if (validator != null) {
                return;
            }

            if (supplyPanel.activeSelf) {
                supplyPanel.SetActive(false);
                Cursor.lockState = CursorLockMode.Locked;
                Cursor.visible = false;
            } else {
                // Opening supply closes the other overlays first and clears the module flag to
                // match.
                helpPanel.SetActive(false);
                modulePanel.SetActive(false);
                m_modulePanelActive = false;
                tabPanel.SetActive(false);

                Cursor.lockState = CursorLockMode.None;
                Cursor.visible = true;
                supplyPanel.SetActive(true);
            }
        }

        // 按下TAB
        if (Input.GetKeyDown(KeyCode.Tab) && mainCanvas.gmGroundEntity == null) {
            ValidatePanel validator = FindObjectOfType<ValidatePanel>();
            if (validator != null) {
                return;
            }

            helpPanel.SetActive(false);
            modulePanel.SetActive(false);
            m_modulePanelActive = false;
            supplyPanel.SetActive(false);
            tabPanel.SetActive(true);
        }
        // 松开TAB
        if (Input.GetKeyUp(KeyCode.Tab) && mainCanvas.gmGroundEntity == null) {
            tabPanel.SetActive(false);
        }

        // 仿真系统和UDP
        if (m_data.LoginStatus == 1) {
            m_heartTime += Time.deltaTime;
            if (m_heartTime > 2f) {
                m_heartTime = 0;
                Debug.Log("UDP");
                UILoginManager.Instance.Logout();
                // The wipe runs after Logout, so later widgets read cleared robot records.
                ClearAllData();
            }
        }

        // 发送Tuchuan
        if (m_data.LoginStatus == 1) {
            m_tuchuanTimer += Time.deltaTime;
            // Subtracting 0.5 instead of zeroing keeps the cadence. For example, an accumulated
            // 0.52 s sends one report and leaves 0.02 s toward the next.
            if (m_tuchuanTimer >= 0.5f) {
                m_tuchuanTimer -= 0.5f;
                vtm_speed_sync speed = new vtm_speed_sync();
                // The own robot ID is narrowed to UInt16 to fit the clientid field.
                speed.clientid = (UInt16)m_data.rdata.robotID;
                speed.current_country_code = m_data.current_country_code;
                speed.current_freq = m_data.current_freq;
                speed.tx_connect = m_data.tx_connect;
                speed.current_speed_rate = m_data.current_speed_rate;
                // The struct is serialised to bytes by ProtoManager and sent under the
                // TuchuanSpeed id.
                byte[] data = ProtoManager.StructToBytes(speed);
                UINetManager.Instance.SendProto(ProtoDef.TuchuanSpeed, data);
            }
        }


        // R-Control + L 切换鼠标锁定和非锁定模式
        if (Input.GetKeyDown(KeyCode.L) && Input.GetKey(KeyCode.RightControl)) {
            if (Cursor.lockState == CursorLockMode.None) {
                Cursor.lockState = CursorLockMode.Locked;
                Cursor.visible = false;
            } else if (Cursor.lockState == CursorLockMode.Locked) {
                Cursor.lockState = CursorLockMode.None;
                Cursor.visible = true;
            }
        }
        
        //fps计数
        frames++;
        double timeNow = Time.realtimeSinceStartup;
        if (timeNow > lastInterval + updateInterval) {
            fps = (float)(frames / (timeNow - lastInterval));
            frames = 0;
            lastInterval = timeNow;
            // The label is refreshed only once per window, not every frame.
            textfps.text = string.Empty + fps;
        }

        // 按下1和2
        if (m_data.LoginStatus == 1 && m_data.rdata.robotType == 2) {
            if (Input.GetKeyDown(KeyCode.Alpha1)) {
                m_data.gunType = 0;
            }

            if (Input.GetKeyDown(KeyCode.Alpha2)) {
                m_data.gunType = 1;
            }
        }

        //自定义UI刷新
        UI_curtime += Time.deltaTime;
        if (UI_curtime > Fresh_UI_Interval)
        {
            // The interval is subtracted, keeping any overshoot for the next tick.
            UI_curtime -= Fresh_UI_Interval;
            if (UI_Change) { 
                Fresh_UI(Custom_UI);
            }
          }
    }

    /// <summary>
    /// Calls ClearData on each entry of robotsData; the heartbeat watchdog uses it after logging
    /// out.
    /// </summary>
    void ClearAllData()
	{
		for(int i = 0; i < m_data.robotsData.Length; ++i)
        {
            m_data.robotsData[i].ClearData();
        }
	}

    /// <summary>
    /// Instantiates the HUD widgets through the factory and keeps the components that the protocol
    /// handlers call directly.
    /// </summary>
    void CreateMainUI() {
        // 受击提示
        var heatMask = m_uiFactory.CreateOverHeatMask(heatLayer);
        var hitHint = m_uiFactory.CreatHitHint(bloodLayer);
        m_uiFactory.CreateTopWidget();
        m_uiFactory.CreateBaseHP();
        m_uiFactory.CreatMap();
        // These locals shadow the fields of the same name, which is why the fields are assigned
        // through this below.
        var msgWidget = m_uiFactory.CreatMessageWidget();
        var buffWidget = m_uiFactory.CreatBuffWidget();
        m_uiFactory.CreatOverLimitWidget();
        m_uiFactory.CreatHpWidget();
        // The airplane widget is kept in a field; the other creations without a variable are not
        // referenced again in this class.
        m_airPlaneWidget = m_uiFactory.CreatAirplaneWidget();
        m_uiFactory.CreatDeathWidget();
        m_uiFactory.CreatShootWidget();
        m_uiFactory.CreateIdentifierWidget();
        m_uiFactory.CreateStatusLight();
        m_uiFactory.CreateSupplyBulletsShow();

        // The components are fetched from the created objects; handlers such as OnHitNotify and
        // OnJudgeMsg rely on these being set in Start.
        this.buffWidget = buffWidget.GetComponent<BuffWidget>();
        hitHintWidget = hitHint.GetComponent<HitHintWidget>();
        this.msgWidget = msgWidget.GetComponent<MessageWidget>();
        overHeatMaskWidget = heatMask.GetComponent<OverHeatMask>();
    }

    /// <summary>
    /// 收到结算协议
    /// </summary>
    void OnResultDataInfo(RecvProtoEvent ev) {
        ResultDataInfo resultInfo = (ResultDataInfo)ev.proto;
        m_data.ResultInfo = resultInfo;

        m_data.GameOverReason = resultInfo.gameOverReasonID;
        m_data.WinTeamID      = resultInfo.winner;

        m_data.result_total_round = resultInfo.total_round;
        m_data.result_game_id = resultInfo.GameID;

        // The copy assumes both records arrays hold at least 7 entries.
        for (int i = 0; i < 7; ++i) {
            m_data.result_records[i] = resultInfo.records[i];
        }

        // Any previous sequence is released first, so a repeated result message leaves only one
        // sequence alive.
        if (m_resultSeq != null) {
            m_resultSeq.Release();
        }
        m_resultSeq = new ResultSequence();
        Debug.Log("收到结算协议");
    }
    /// <summary>
    /// Ignores fire notifications for robots other than this client's own.
    /// </summary>
    void OnWeaponFireNotify(RecvProtoEvent ev) {
        WeaponFireNotify weapon = (WeaponFireNotify)ev.proto;
        if (m_data.rdata.robotID != weapon.robotid) {
            return;
        }
    }

    /// <summary>
    /// 收到受击协议
    /// </summary>
    void OnHitNotify(RecvProtoEvent ev) {
        HitNotify hit = (HitNotify)ev.proto;
        if (m_data.rdata.robotID != hit.robotId) {
            return;
        }

        hitHintWidget.PlayHitEffect(hit.armorNumber);
    }

    /// <summary>
    /// 收到文本信息协议
    /// </summary>
    /// <param name="ev"></param>
    void OnJudgeMsg(RecvProtoEvent ev) {
        var msg = (JudgeMessage)ev.proto;
        string text = UTF8Encoding.UTF8.GetString(msg.message);
        // The byte buffer is fixed-size, so the text is cut at the first NUL. For example,
        // "abc\0\0\0" becomes "abc"; without a NUL the whole string is kept.
        int pos = text.IndexOf('\0');
        if (pos >= 0) {
            text = text.Substring(0, pos);
        }
        msgWidget.AddMessage(text, MessageWidget.COLOR_YELLOW);
        Debug.Log(text);
    }

    /// <summary>
    /// 收到机器人状态通知
    /// </summary>
    void OnRobotStatusNotify(RecvProtoEvent ev) {
        var status = (RobotStatusNotify)ev.proto;
        // IDs outside robotsData are dropped rather than allowed to throw.
        if (status.robotUserId < 0 || status.robotUserId >= m_data.robotsData.Length) {
            return;
        }
        RobotStatus robotStatus = m_data.robotsData[status.robotUserId].robotStatus;
        robotStatus.connState = status.connState;
        robotStatus.joinState = status.joinState;
        robotStatus.survivalState = status.survivalState;
        robotStatus.deathSubState = status.deathSubState;
        robotStatus.moduleOnline = status.moduleOnline;
        robotStatus.batteryLow = status.batteryLow;
        robotStatus.wifiWeak = status.wifiWeak;
        robotStatus.idConflict = status.idConflict;
    }

    /// <summary>
    /// 收到战队信息Ack协议
    /// </summary>
    void OnTeamInfoAck(RecvProtoEvent ev) {
        var teamInfo = (TeamNameAndLogos)ev.proto;
        m_data.totalRound = teamInfo.totalRound;
        m_data.currentRound = teamInfo.currentRound;

        for (int i = 0; i < 7; ++i) {
            m_data.records[i] = teamInfo.records[i];
        }

        for (int i = 0; i < 2; ++i) {
            m_data.teamInfos[i].team_id = teamInfo.teamsInfo[i].team_id;

            // The name, draw and logo strings are decoded as-is, so any trailing NUL padding stays
            // in them; only college_name is trimmed below.
            m_data.teamInfos[i].team_name = Encoding.UTF8.GetString(teamInfo.teamsInfo[i].team_name);
            m_data.teamInfos[i].team_draw = Encoding.UTF8.GetString(teamInfo.teamsInfo[i].team_draw);
            m_data.teamInfos[i].emblem = Encoding.UTF8.GetString(teamInfo.teamsInfo[i].emblem);

            m_data.teamInfos[i].college_name = Encoding.UTF8.GetString(teamInfo.teamsInfo[i].college_name);
            // TrimEnd strips only trailing NUL characters, so NULs inside the text are kept.
            m_data.teamInfos[i].college_name = m_data.teamInfos[i].college_name.TrimEnd('\0');
            m_data.teamInfos[i].college_logo = Encoding.UTF8.GetString(teamInfo.teamsInfo[i].college_logo);
            m_data.teamInfos[i].score = teamInfo.teamsInfo[i].score;
        }

        // Team slot 0 feeds ScoreRed and slot 1 feeds ScoreBlue.
        m_data.ScoreRed = m_data.teamInfos[0].score;
        m_data.ScoreBlue = m_data.teamInfos[1].score;
    }

    void OnDestroy() {
    }

    void OnGUI()
    {
		
    }

	
	/// <summary>
	/// Echoes the received timing packet back unchanged under the Ack id, so the sender can measure
	/// the round trip.
	/// </summary>
	void OnServerToClientCommNotify(RecvProtoEvent ev)
	{
		TestTimeDelayClientData notify = (TestTimeDelayClientData)ev.proto;
		UINetManager.Instance.SendProto(ProtoDef.TestTimeDelayClientDataAck, ProtoManager.StructToBytes(notify));
	}
	
	/// <summary>
	/// Replies to the end of a timing test with a record whose seqnum is the count from the notice.
	/// </summary>
	void OnServerToClientCommComplete(RecvProtoEvent ev)
	{
		TestTimeDelayClientComplete protoNotice = (TestTimeDelayClientComplete)ev.proto;
		TestTimeDelayClientRecord record = new TestTimeDelayClientRecord();
		record.seqnum = protoNotice.count;
		
		UINetManager.Instance.SendProto(ProtoDef.TestTimeDelayClientRecord, ProtoManager.StructToBytes(record));
	}

    /// <summary>
    /// Chat text is decoded as UTF-8, cut at the first NUL like the referee text, and shown in
    /// yellow.
    /// </summary>
    void OnChatAck(RecvProtoEvent ev) {
        var data = (chat_message)ev.proto;
        string msg = UTF8Encoding.UTF8.GetString(data.messages);
        int pos = msg.IndexOf("\0");
        if (pos >= 0) {
            msg = msg.Substring(0, pos);
        }
        msgWidget.AddMessage(msg,MessageWidget.COLOR_YELLOW);
    }

    /// <summary>
    /// Bubble message: the text is cut at the first NUL, then shown only when type is 0.
    /// </summary>
    void OnShowMessage(RecvProtoEvent ev) {
        var data = (ShowMessage)ev.proto;
        string msg = UTF8Encoding.UTF8.GetString(data.msg);
        int pos = msg.IndexOf("\0");
        if(pos != -1) {
            msg = msg.Substring(0, pos);
        }
        //1 全体下发气泡广播
        if (data.type == 1) {
            
        } 
        //0 单独下发气泡广播
        else if(data.type == 0) {
            // The text is used as a LanguageManager key, and data.color is cast straight to
            // MessageColor.
            MessageWidget.Show(LanguageManager.GetString(msg), (MessageColor)data.color, true);
            Debug.Log("气泡文字协议:" + msg);
            Debug.Log("翻译过后:" + LanguageManager.GetString(msg));
        }
    }

    /// <summary>
    /// 实时同步动态数据
    /// </summary>
    void OnServerSync(RecvProtoEvent ev) {
        var serverSync = (ServerSync)ev.proto;
        m_heartTime = 0;

        if(m_data.GameProgressStatus == GameStatus.GAME_STATUS_FIGHTING) {
            // Ceiling rounds the countdown up, so 12.3 s left shows as 13. The same field feeds
            // GameCountDownTime while fighting and PrepareCountDownTime otherwise.
            m_data.GameCountDownTime = (int)Math.Ceiling(serverSync.leftTime);
            m_data.GameLeftTime = serverSync.leftTime;
        } else {
            m_data.PrepareCountDownTime = (int)Math.Ceiling(serverSync.leftTime);
            // Outside the fighting state, GameLeftTime is pinned to the fixed value 420 instead of
            // the synced value.
            m_data.GameLeftTime = 420;
        }

        // Sync slots 0 to 7 map to robot IDs 1 to 8.
        for (int i = 0; i <= 7; ++i) {
            UpdateRobotSyncData(i + 1, i, serverSync);
        }

        // Sync slots 8 to 15 map to robot IDs 11 to 18; for example, slot 8 goes to 11 and slot 15
        // goes to 18. IDs 9 and 10 are not touched.
        for (int i = 8; i <= 15; ++i) {
            UpdateRobotSyncData(i + 3, i, serverSync);
        }


        // 每秒刷新总伤害
        m_data.teamInfos[0].totalHurt = serverSync.teaminfo[0].TotalHurt;
        m_data.teamInfos[1].totalHurt = serverSync.teaminfo[1].TotalHurt;
    }

    // 步兵在0~7(robotIndex = syncIndex + 1)
    // 英雄在8~15(robotIndex = syncIndex + 3)
    void UpdateRobotSyncData(int robotIndex, int syncIndex, ServerSync syncpack) {
        m_data.robotsData[robotIndex].curHP         = syncpack.robotsSyncData[syncIndex].curhp;
        m_data.robotsData[robotIndex].position.x    = syncpack.robotsSyncData[syncIndex].x;
        m_data.robotsData[robotIndex].position.y    = syncpack.robotsSyncData[syncIndex].y;
        m_data.robotsData[robotIndex].position.z    = syncpack.robotsSyncData[syncIndex].z;
        // The compass value is stored in the w component of the position vector, next to x, y and
        // z.
        m_data.robotsData[robotIndex].position.w    = syncpack.robotsSyncData[syncIndex].compass;
        m_data.robotsData[robotIndex].robotModule.powerModule   = syncpack.robotsSyncData[syncIndex].power;


        // 模块数据
        m_data.robotsData[robotIndex].robotModule.rfidNum = syncpack.robotsSyncData[syncIndex].rfidNum;
        m_data.robotsData[robotIndex].robotModule.rfid[0] = syncpack.robotsSyncData[syncIndex].rfid0;
        m_data.robotsData[robotIndex].robotModule.rfid[1] = syncpack.robotsSyncData[syncIndex].rfid1;

        m_data.robotsData[robotIndex].robotModule.bloodNum = syncpack.robotsSyncData[syncIndex].bloodNum;
        m_data.robotsData[robotIndex].robotModule.blood[0] = syncpack.robotsSyncData[syncIndex].blood0;
        m_data.robotsData[robotIndex].robotModule.blood[1] = syncpack.robotsSyncData[syncIndex].blood1;
        m_data.robotsData[robotIndex].robotModule.blood[2] = syncpack.robotsSyncData[syncIndex].blood2;

        m_data.robotsData[robotIndex].robotModule.shooterDetectNum = syncpack.robotsSyncData[syncIndex].shooterDetectNum;
        m_data.robotsData[robotIndex].robotModule.shooterDetect[0] = syncpack.robotsSyncData[syncIndex].shooterDetect0;
        m_data.robotsData[robotIndex].robotModule.shooterDetect[1] = syncpack.robotsSyncData[syncIndex].shooterDetect1;
        m_data.robotsData[robotIndex].robotModule.shooterDetect[2] = syncpack.robotsSyncData[syncIndex].shooterDetect2;

        m_data.robotsData[robotIndex].robotModule.uwbNum = syncpack.robotsSyncData[syncIndex].uwbNum;
        m_data.robotsData[robotIndex].robotModule.uwb = syncpack.robotsSyncData[syncIndex].uwb;

        m_data.robotsData[robotIndex].robotModule.strikeNum = syncpack.robotsSyncData[syncIndex].strikeNum;
        m_data.robotsData[robotIndex].robotModule.strike[0] = syncpack.robotsSyncData[syncIndex].strike0;
        m_data.robotsData[robotIndex].robotModule.strike[1] = syncpack.robotsSyncData[syncIndex].strike1;
        m_data.robotsData[robotIndex].robotModule.strike[2] = syncpack.robotsSyncData[syncIndex].strike2;
        m_data.robotsData[robotIndex].robotModule.strike[3] = syncpack.robotsSyncData[syncIndex].strike3;
        m_data.robotsData[robotIndex].robotModule.strike[4] = syncpack.robotsSyncData[syncIndex].strike4;
        m_data.robotsData[robotIndex].robotModule.strike[5] = syncpack.robotsSyncData[syncIndex].strike5;
        m_data.robotsData[robotIndex].robotModule.strike[6] = syncpack.robotsSyncData[syncIndex].strike6;
        m_data.robotsData[robotIndex].robotModule.strike[7] = syncpack.robotsSyncData[syncIndex].strike7;
        m_data.robotsData[robotIndex].robotModule.strike[8] = syncpack.robotsSyncData[syncIndex].strike8;
        m_data.robotsData[robotIndex].robotModule.strike[9] = syncpack.robotsSyncData[syncIndex].strike9;

        m_data.robotsData[robotIndex].robotModule.cameraNum = syncpack.robotsSyncData[syncIndex].cameraNum;
        m_data.robotsData[robotIndex].robotModule.camera = syncpack.robotsSyncData[syncIndex].camera;


        m_data.robotsData[robotIndex].smallSpeed    = syncpack.robotsSyncData[syncIndex].curSmallSpeed;
        m_data.robotsData[robotIndex].smallCurHeat  = syncpack.robotsSyncData[syncIndex].curSmallHeatEnergy;
        m_data.robotsData[robotIndex].bigSpeed      = syncpack.robotsSyncData[syncIndex].curBigSpeed;
        m_data.robotsData[robotIndex].bigCurHeat    = syncpack.robotsSyncData[syncIndex].curBigHeatEnergy;
        m_data.robotsData[robotIndex].smallFrequence = syncpack.robotsSyncData[syncIndex].curSmallFreq;
        m_data.robotsData[robotIndex].bigFrequence = syncpack.robotsSyncData[syncIndex].curBigFreq;

        // 更新功率信息
        m_data.robotsData[robotIndex].curPower = syncpack.robotsSyncData[syncIndex].curPower;
        m_data.robotsData[robotIndex].cachePower = syncpack.robotsSyncData[syncIndex].cachePower;
        // 更新自定义数据
        m_data.robotsData[robotIndex].customData1 = syncpack.robotsSyncData[syncIndex].coustomData1;
        m_data.robotsData[robotIndex].customData2 = syncpack.robotsSyncData[syncIndex].coustomData2;
        m_data.robotsData[robotIndex].customData3 = syncpack.robotsSyncData[syncIndex].coustomData3;
        m_data.robotsData[robotIndex].mask = syncpack.robotsSyncData[syncIndex].mask;

        // 更新经验值
        m_data.robotsData[robotIndex].exp = syncpack.robotsSyncData[syncIndex].curExp;

        // 更新RTS视角血量变化数据
        m_data.robotsData[robotIndex].RTSHpChangeVal = syncpack.robotsSyncData[syncIndex].rtsDmgData;

        // 更新累计伤害数据
        m_data.robotsData[robotIndex].byAttackTotal = syncpack.robotsSyncData[syncIndex].byAttackTotal;

        // 更新击杀方ID数据
        m_data.robotsData[robotIndex].murderId = syncpack.robotsSyncData[syncIndex].murderId;

        // 更新双方Buff槽信息
        m_data.robotsData[robotIndex].buffSlots = syncpack.robotsSyncData[syncIndex].buffSlot.buffArray;

        // 更新警告信息
        m_data.robotsData[robotIndex].warningCredit = syncpack.robotsSyncData[syncIndex].warningCredit;

        //更新弹药信息
        m_data.robotsData[robotIndex].bulletSum = syncpack.robotsSyncData[syncIndex].smallBulletsShootCnt;
        m_data.robotsData[robotIndex].golfSum = syncpack.robotsSyncData[syncIndex].bigBulletsShootCnt;

        // 复活倒计时
        m_data.robotsData[robotIndex].remaindReviveTime = syncpack.robotsSyncData[syncIndex].remaindReviveTime;
    }

    // 服务器实时同步静态数据
    void OnServerBaseSync(RecvProtoEvent ev) {
        var serverBaseSync = (ServerBaseSync)ev.proto;
        // 步兵id从1到8
        for (int i = 1; i <= 8; ++i) {
            // Robot IDs 1 to 8 read base-sync slots 0 to 7.
            int index = i - 1;
            m_data.robotsData[i].robotType = serverBaseSync.robotsBaseSyncData[index].type;
            m_data.robotsData[i].fixHP = serverBaseSync.robotsBaseSyncData[index].fixHp;
            m_data.robotsData[i].smallFixHeat = serverBaseSync.robotsBaseSyncData[index].fixSmallHeatEnergy;
            m_data.robotsData[i].bigFixHeat = serverBaseSync.robotsBaseSyncData[index].fixBigHeatEnergy;
            m_data.robotsData[i].smallFixSpeed = serverBaseSync.robotsBaseSyncData[index].fixSmallSpeed;
            m_data.robotsData[i].bigFixSpeed = serverBaseSync.robotsBaseSyncData[index].fixBigSpeed;
            m_data.robotsData[i].fixPower = serverBaseSync.robotsBaseSyncData[index].fixPower;
            m_data.robotsData[i].fixCachePowerRecoverableThreshold = serverBaseSync.robotsBaseSyncData[index].fixPowerBufferRecoverable;
            m_data.robotsData[i].fixCachePowerUnrecoverableThreshold = serverBaseSync.robotsBaseSyncData[index].fixPowerBufferUnrecoverable;

            // 经验相关
            m_data.robotsData[i].level = serverBaseSync.robotsBaseSyncData[index].level;
            m_data.robotsData[i].levelUpExp = serverBaseSync.robotsBaseSyncData[index].fixExpUpgradeNeed;

            // 复活倒计时最大值
            m_data.robotsData[i].curRebornCD = serverBaseSync.robotsBaseSyncData[index].curRebornCD;
        }

        // 英雄id从11到18
        for (int i = 11; i <= 18; ++i) {
            // Robot IDs 11 to 18 read slots 8 to 15, because i - 3 maps 11 to 8.
            int index = i - 3;
            m_data.robotsData[i].robotType = serverBaseSync.robotsBaseSyncData[index].type;
            m_data.robotsData[i].fixHP = serverBaseSync.robotsBaseSyncData[index].fixHp;
            m_data.robotsData[i].smallFixHeat = serverBaseSync.robotsBaseSyncData[index].fixSmallHeatEnergy;
            m_data.robotsData[i].bigFixHeat = serverBaseSync.robotsBaseSyncData[index].fixBigHeatEnergy;
            m_data.robotsData[i].smallFixSpeed = serverBaseSync.robotsBaseSyncData[index].fixSmallSpeed;
            m_data.robotsData[i].bigFixSpeed = serverBaseSync.robotsBaseSyncData[index].fixBigSpeed;
            m_data.robotsData[i].fixPower = serverBaseSync.robotsBaseSyncData[index].fixPower;
            m_data.robotsData[i].fixCachePowerRecoverableThreshold = serverBaseSync.robotsBaseSyncData[index].fixPowerBufferRecoverable;
            m_data.robotsData[i].fixCachePowerUnrecoverableThreshold = serverBaseSync.robotsBaseSyncData[index].fixPowerBufferUnrecoverable;

            // 经验相关
            m_data.robotsData[i].level = serverBaseSync.robotsBaseSyncData[index].level;
            m_data.robotsData[i].levelUpExp = serverBaseSync.robotsBaseSyncData[index].fixExpUpgradeNeed;

            // 复活倒计时最大值
            m_data.robotsData[i].curRebornCD = serverBaseSync.robotsBaseSyncData[index].curRebornCD;
        }
    }

    /// <summary>
    /// Applies a game-progress change reported by the server.
    /// </summary>
    void OnCurGameProgress(RecvProtoEvent ev) {
        var progress = (CurrentProgress)ev.proto;
        // During validation, all four overlay panels are closed and the module flag is cleared to
        // match.
        if(progress.curProgress == GameStatus.GAME_STATUS_VALIDATING) {
            tabPanel.SetActive(false);
            helpPanel.SetActive(false);
            supplyPanel.SetActive(false);
            modulePanel.SetActive(false);
            m_modulePanelActive = false;
        }
        
        // 状态更新
        if (m_data.GameProgressStatus != progress.curProgress) {
            battleState.SetState(progress.curProgress);
        }

        // The pause flag is copied on every message, even when the state is unchanged.
        m_data.isPaused = progress.isPaused;
    }

    /// <summary>
    /// Initial snapshot: sets the battle state unconditionally, then fills every robot's status and
    /// the map yaw offset.
    /// </summary>
    void OnFirstSync(RecvProtoEvent ev) {
        var firstSync = (FirstSync)ev.proto;
        battleState.SetState((int)firstSync.battleFirstData.progress);
        m_data.isPaused = firstSync.battleFirstData.isPaused;

        // Status slots 0 to 7 go to robots 1 to 8 and slots 8 to 15 go to robots 11 to 18, the
        // same layout as the sync handlers.
        for (int i = 0; i < 8; ++i) {
            RobotStatus robotStatus = m_data.robotsData[i + 1].robotStatus;
            robotStatus.connState = firstSync.robotstatus[i].connState;
            robotStatus.joinState = firstSync.robotstatus[i].joinState;
            robotStatus.survivalState = firstSync.robotstatus[i].survivalState;
            robotStatus.deathSubState = firstSync.robotstatus[i].deathSubState;
            robotStatus.moduleOnline = firstSync.robotstatus[i].moduleOnline;
            robotStatus.batteryLow = firstSync.robotstatus[i].batteryLow;
            robotStatus.wifiWeak = firstSync.robotstatus[i].wifiWeak;
            robotStatus.idConflict = firstSync.robotstatus[i].idConflict;
        }

        for (int i = 8; i < 16; ++i) {
            RobotStatus robotStatus = m_data.robotsData[i + 3].robotStatus;
            robotStatus.connState = firstSync.robotstatus[i].connState;
            robotStatus.joinState = firstSync.robotstatus[i].joinState;
            robotStatus.survivalState = firstSync.robotstatus[i].survivalState;
            robotStatus.deathSubState = firstSync.robotstatus[i].deathSubState;
            robotStatus.moduleOnline = firstSync.robotstatus[i].moduleOnline;
            robotStatus.batteryLow = firstSync.robotstatus[i].batteryLow;
            robotStatus.wifiWeak = firstSync.robotstatus[i].wifiWeak;
            robotStatus.idConflict = firstSync.robotstatus[i].idConflict;
        }
        m_data.MapYawOffset = firstSync.courtYawOffset;
    }

    /// <summary>
    /// Over-limit notice for the own robot; it is skipped while curHP is below zero.
    /// </summary>
    void OnOverLimit(RecvProtoEvent ev) {
        var limit = (OverLimitNotify)ev.proto;
        if (m_data.rdata.curHP < 0) {
            return;
        }

        // Types 6 and 8 both play the hit effect with -1 as the armor number; other types do
        // nothing.
        if (limit.type == 6) {
            hitHintWidget.PlayHitEffect(-1);
        } else if (limit.type == 8) {
            hitHintWidget.PlayHitEffect(-1);
        }
    }

    /// <summary>
    /// Penalty warnings. Own-team warnings spawn a prefab under warningLayer, and enemy ones only
    /// add a green line to the message widget.
    /// </summary>
    void OnServerWarning(RecvProtoEvent ev) {
        var warning = (WarningNotify)ev.proto;

        // Level 1 shows the same prefab for any robot of the own team.
        if (warning.type == 1) {
            if(warning.team == m_data.ClientTeamID) {
                Instantiate(prefabWarningLevel1, warningLayer, false);
            } else {
                msgWidget.AddMessage("敌方一级警告", MessageWidget.COLOR_GREEN);
            }
        }

        else if (warning.type == 2) {
            if (warning.team == m_data.ClientTeamID) {
                Instantiate(prefabWarningLevel2, warningLayer, false);
                if (warning.robotID == m_data.rdata.robotID) {
                    // The credit thresholds give a red-card text at 2 or below and a yellow-card
                    // text from 3 to 5; above 5 no popup is shown. For example, leftcredit 4 shows
                    // the yellow text.
                    if(warning.leftcredit <= 2) {
                        MessageWidget.Show(LanguageManager.GetString("红牌警告，再犯规将被罚下"), MessageColor.Red, true);
                    } else if (warning.leftcredit <= 5) {
                        MessageWidget.Show(LanguageManager.GetString("黄牌警告，你已严重犯规！"), MessageColor.Red, true);
                    }
                }
            } else {
                msgWidget.AddMessage("敌方二级警告", MessageWidget.COLOR_GREEN);
            }
        }
        
        else if (warning.type == 3) {
            if (warning.team == m_data.ClientTeamID) {
                // Level 3 uses the 10 s prefab when the robot is this client's own and the 5 s
                // prefab for a teammate.
                if (warning.robotID == m_data.rdata.robotID) {
                    Instantiate(prefabWarningLevel3_10s, warningLayer, false);
                    if (warning.leftcredit <= 2) {
                        MessageWidget.Show(LanguageManager.GetString("红牌警告、再犯规将被罚下!"), MessageColor.Red, true);
                    } else if (warning.leftcredit <= 5) {
                        MessageWidget.Show(LanguageManager.GetString("黄牌警告，你已严重犯规！"), MessageColor.Red, true);
                    }
                } else {
                    Instantiate(prefabWarningLevel3_5s, warningLayer, false);
                }
            } else {
                msgWidget.AddMessage("敌方三级警告", MessageWidget.COLOR_GREEN);
            }
        }
    }

    /// <summary>
    /// 能量机关状态Ack协议
    /// </summary>
    void OnAttackRuneSync(RecvProtoEvent ev) {
        var rune = (AttackRuneStatusSyncData)ev.proto;
        for(int i = 0; i < 2; ++i) {
            m_data.attackRuneStatus[i].status = rune.attackRuneStatus[i].status;
        }
    }

    /// <summary>
    /// 能量机关变化通知
    /// </summary>
    void OnRuneNotify(RecvProtoEvent ev) {
        var rune = (RuneNotify)ev.proto;
        int msgType = MessageWidget.COLOR_YELLOW;
        string text = string.Empty;
        string who = string.Empty;

        // The rune is marked as enemy when team 1 gets rune 23 or team 2 gets rune 22. The prefix
        // is prepended to the phrase, so both variants must exist as LanguageManager keys.
        if (m_data.ClientTeamID == 1 && rune.runeId == 23) {
            who = "敌方";
        }
        if (m_data.ClientTeamID == 2 && rune.runeId == 22) {
            who = "敌方";
        }

        // 可激活
        if (rune.state == 4) {
            text = LanguageManager.GetString(who + "小能量机关可激活");
            if(who == "敌方") {
                // Enemy "can activate" and "activating" notices return here, so they are never
                // shown.
                return;
            }
            msgType = MessageWidget.COLOR_GREEN;
        } 
        // 正在激活
        else if (rune.state == 5) {
            text = LanguageManager.GetString(who + "小能量机关正在激活");
            if (who == "敌方") {
                return;
            }
            msgType = MessageWidget.COLOR_GREEN;
        } 
        // 激活成功
        else if (rune.state == 6) {
            // A successful enemy activation is shown in yellow and an own one in green; for own
            // runes the prefix is empty.
            if (who == "敌方") {
                msgType = MessageWidget.COLOR_YELLOW;
                text = LanguageManager.GetString(who + "激活小能量机关");
            } else {
                msgType = MessageWidget.COLOR_GREEN;
                text = LanguageManager.GetString(who + "激活小能量机关");
            }
        } 
        // 大能量可激活
        if (rune.state == 1) {
            text = LanguageManager.GetString(who + "大能量机关可激活");
            if(who == "敌方") {
                return;
            }
            msgType = MessageWidget.COLOR_GREEN;
        } 
        // 正在激活
        else if (rune.state == 2) {
            text = LanguageManager.GetString(who + "大能量机关正在激活");
            if (who == "敌方") {
                return;
            }
            msgType = MessageWidget.COLOR_GREEN;
        } 
        // 激活成功
        else if (rune.state == 3) {
            text = LanguageManager.GetString(who + "激活大能量机关");
            if (who == "敌方") {
                msgType = MessageWidget.COLOR_YELLOW;
            } else {
                msgType = MessageWidget.COLOR_GREEN;
            }
        }
        // Any state outside 1 to 6 reaches this call with the empty text and the default yellow.
        MessageWidget.Show(text, msgType, true);

        // Only an own-team success spawns a rune prefab under this panel's transform.
        if (who != "敌方" && rune.state == 6) {
            Instantiate(smallRunePrefab, transform, false);
        } else if (who != "敌方" && rune.state == 3) {
            Instantiate(bigRunePrefab, transform, false);
        }
    }

    /// <summary>
    /// Stores the map yaw offset; OnFirstSync writes the same field.
    /// </summary>
    void OnMapAngleOffset(RecvProtoEvent ev) {
        var offset = (MapAngleOffset)ev.proto;
        m_data.MapYawOffset = offset.yawOffset;
    }

    /// <summary>
    /// Answers a version query with m_data.Version under the ClientVersionAck id.
    /// </summary>
    void OnVersionQuery(RecvProtoEvent ev) {
        var m = new ClientVersion();
        m.version = m_data.Version;
        var data = ProtoManager.StructToBytes(m);
        UINetManager.Instance.SendProto(ProtoDef.ClientVersionAck, data);
    }

    /// <summary>
    /// Keeps the whole SundryInfo proto in m_data, replacing the previous one.
    /// </summary>
    void OnSundrySync(RecvProtoEvent ev) {
        m_data.sundryInfo = (SundryInfo)ev.proto;
    }

    /// <summary>
    /// Reads the Communication header from the start of the payload and routes by receiver type.
    /// </summary>
    void OnCommunicationByServer(RecvProtoEvent recv) {
        CommunicationByteData proto = (CommunicationByteData)recv.proto;
        Communication comm = (Communication)ProtoManager.BytesToStruct(proto.data, 0, typeof(Communication));

        // Receiver type 3 re-encodes the received proto with Encoder_A5 and posts it to the
        // StudentPCLoop.
        if (CommunicationUtility.GetReceiverType(comm.receiverid) == 3) {
            byte[] newData = CommunicationCompiler.Encoder_A5(recv.proto);
            SendStudentPcProtoEvent ev = new SendStudentPcProtoEvent(newData);
            ThreadPool.StudentPCLoop.PostEvent(ev);
        }

        // 选手通讯
        if (CommunicationUtility.GetReceiverType(comm.receiverid) == 2) {
            OnCommunication(proto, comm);
        }
    }

    /// <summary>
    /// Handles a message from the student PC: it stamps this client as sender, then either handles
    /// the message locally or forwards it to the server.
    /// </summary>
    void OnCommunicationByStudentPC(RecvProtoEvent ev) {
        CommunicationByteData proto = (CommunicationByteData)ev.proto;
        Communication comm = (Communication)ProtoManager.BytesToStruct(proto.data, 0, typeof(Communication));

        // The sender ID is replaced with this client's converted ID, then the header bytes are
        // written back over the start of proto.data, so anything forwarded carries the new sender.
        comm.senderid = (UInt16)CommunicationUtility.TransfromCommunicationID(m_data.ClientUserID);
        byte[] newComm = ProtoManager.StructToBytes(comm);
        Array.Copy(newComm, 0, proto.data, 0, newComm.Length);

        if (CommunicationUtility.GetReceiverType(comm.receiverid) == 2) {
            // 是发给自己的
            if (m_data.ClientUserID == CommunicationUtility.TransfromCommunicationID(comm.receiverid)) {
                OnCommunication(proto, comm);
            } else {
                // Forwarding to the server happens only while LoginStatus is 1; otherwise the
                // message is dropped.
                if (m_data.LoginStatus != 1) {
                    return;
                }
                var data = ProtoManager.StructToBytes(proto);
                UINetManager.Instance.SendProto(ProtoDef.ClientToServer, data);
            }
        } else { // 认为发给裁判系统
            if (m_data.LoginStatus != 1) {
                return;
            }
            var data = ProtoManager.StructToBytes(proto);
            UINetManager.Instance.SendProto(ProtoDef.ClientToServer, data);
        }
    }

    /// <summary>
    /// Decodes the payload that follows the Communication header, with the header size taken from
    /// Marshal.SizeOf, and picks the handling by dataid.
    /// </summary>
    void OnCommunication(CommunicationByteData proto, Communication comm) {
        // Data id 0xD180 carries three custom values and a mask, which are copied into m_data.
        if (comm.dataid == 0xD180) {
            int commSize = Marshal.SizeOf(typeof(Communication));
            ClientCustomData customData = (ClientCustomData)ProtoManager.BytesToStruct(proto.data, commSize, typeof(ClientCustomData));
            m_data.data1 = customData.data1;
            m_data.data2 = customData.data2;
            m_data.data3 = customData.data3;
            m_data.mask = customData.mask;
        } else if (comm.dataid == 0x0100) {
            int commSize = Marshal.SizeOf(typeof(Communication));
            CustomUIData customUIData = (CustomUIData)ProtoManager.BytesToStruct(proto.data, commSize, typeof(CustomUIData));
            DrawCustomUI(customUIData);
        } else {

            int commSize = Marshal.SizeOf(typeof(Communication));
            // Any other data id treats the rest of the buffer as UTF-8 text, cut at the first NUL
            // and shown in green.
            string text = Encoding.UTF8.GetString(proto.data, commSize, proto.data.Length - commSize);
            int pos = text.IndexOf('\0');
            if (pos != -1) {
                text = text.Substring(0, pos);
            }

            MessageWidget.Show(text, MessageWidget.COLOR_GREEN, true);
        }
    }

    /// <summary>
    /// 补给站动态数据
    /// </summary>
    void OnSupplySync(RecvProtoEvent ev) {
        var sync = (SupplySync)ev.proto;
        m_data.supplyStatus[sync.supplyId] = sync;
    }

    void OnElevatorNotify(RecvProtoEvent notify) {
        
    }

    /// <summary>
    /// Prepares the vector canvas: draws a throwaway line, configures the canvas, then clears every
    /// layer and redraws.
    /// </summary>
    void InitDrawCustomUICanvas() {
        // This shape asks for an add (operate_type 1) of a line (graphic_type 1) on layer 1 from
        // (0,0) to (1,1) with width 20.
        CustomUIData ClearData = new CustomUIData();
        ClearData.operate_type = 1;
        ClearData.graphic_type = 1;
        ClearData.layer = 1;
        ClearData.start_x = 0;
        ClearData.start_y = 0;
        ClearData.width = 20;
        ClearData.end_x = 1;
        ClearData.end_y = 1;
        ClearData.graphic_name = new byte[5];
        DrawCustomUI(ClearData);
        // The first draw and refresh run before the canvas lookup below.
        Fresh_UI(Custom_UI);

        // When no canvas is assigned in the inspector, it is found by the name VectorCanvas.
        if (VectorLine_Canvas == null)
            VectorLine_Canvas = GameObject.Find("VectorCanvas");
        // The canvas is moved into world space 10 units along z.
        VectorLine_Canvas.GetComponent<Canvas>().renderMode = RenderMode.WorldSpace;
        VectorLine_Canvas.transform.position = new Vector3(0f, 0f, 10f);
        // Each axis scale is the constant divided by that axis's screen scale. For example, on
        // 3840x2160 both scales are 2, so x and y become half the constant while z keeps it
        // unchanged.
        VectorLine_Canvas.transform.localScale = new Vector3(0.001851852f * (1/ width_scale), 0.001851852f * (1/ height_scale), 0.001851852f);

        // The Mask clips drawn lines to the Image's sprite area.
        Custom_UI_Mask = VectorLine_Canvas.AddComponent<Mask>();
        Custom_UI_Image = VectorLine_Canvas.AddComponent<Image>();   
        Custom_UI_Image.sprite = CustomUISprite;
        // An alpha of 0.005 keeps the mask image practically invisible.
        Custom_UI_Image.color = new  Color(0f, 0f, 0f, 0.005f);

        // Reusing the shape with operate_type 5 clears every layer, removing the throwaway line;
        // the refresh then rebuilds an empty canvas.
        ClearData.operate_type = 5;
        DrawCustomUI(ClearData);
        Fresh_UI(Custom_UI);
        // The call counter is reset so that counts in the log start from the first real shape.
        get_cus_num = 0;
    }

    /// <summary>
    /// Counts DrawCustomUI calls for the debug log.
    /// </summary>
    public int get_cus_num;
    /// <summary>
    /// Number of shapes present in the layers at the last Fresh_UI.
    /// </summary>
    public int ui_num;
    /// <summary>
    /// Applies one custom-UI command to the layer dictionaries. Nothing is drawn here; setting
    /// UI_Change lets the next Update tick call Fresh_UI.
    /// </summary>
    public void DrawCustomUI(CustomUIData UI_data)
    {
        get_cus_num++;
        Debug.Log("调用: " + get_cus_num);
        int Operator_type = Convert.ToInt32(UI_data.operate_type);
        // Slot 0 of the palette is re-evaluated on each call, red for team 1 and blue otherwise.
        UI_Color[0] = m_data.ClientTeamID == 1 ? UI_color_red : UI_color_blue;

        int Layer = 0;
        string Graphic_name = String.Empty;
        // A clear-all (5) skips the layer check, since it touches every layer. Any other operation
        // with a layer outside 0 to 9 returns before UI_Change is set.
        if (Operator_type != 5)
        {
            Layer = Convert.ToInt32(UI_data.layer);
            if (Layer >= MAX_CustomUI_Layer || Layer < 0)
                return;
        }
        // Names are only needed for operations below 4. The bytes become uppercase hex without
        // dashes; for example, {0x01,0xAB,0x02} becomes "01AB02".
        if (Operator_type < 4)
          Graphic_name = BitConverter.ToString(UI_data.graphic_name).Replace("-", string.Empty);
        switch (Operator_type)
        {
            case 0:
                break;
            case 1:
                {
                    // An add with an existing name is ignored rather than overwriting the shape;
                    // an add at the 200-shape cap is also dropped.
                    if (!Custom_UI[Layer].ContainsKey(Graphic_name))
                    {
                      if(m_customUINum<Max_CustomUINum)
                      {
                        Custom_UI[Layer].Add(Graphic_name, UI_data);
                        m_customUINum++;
                            UnityEngine.Debug.Log("UI增加: " + m_customUINum);
                        }
                    }
                }
                break;
            // A modify replaces only names that already exist, so it cannot create shapes.
            case 2:
                if (Custom_UI[Layer].ContainsKey(Graphic_name))
                    Custom_UI[Layer][Graphic_name] = UI_data;
                break;
            // A delete decrements the total only when a shape was actually removed.
            case 3:
                {
                    if (Custom_UI[Layer].ContainsKey(Graphic_name))
                    {
                        Custom_UI[Layer].Remove(Graphic_name);
                        m_customUINum--;
                    }
                }
                break;
            // Clearing one layer subtracts that layer's count from the total before the count is
            // lost.
            case 4:
                {
                    int Delnums = Custom_UI[Layer].Count;
                    Custom_UI[Layer].Clear();
                    m_customUINum -= Delnums;
                }
                break;
            // Clearing all layers resets the total to zero.
            case 5:
                {
                    for (int i = 0; i < MAX_CustomUI_Layer; i++)
                        Custom_UI[i].Clear();
                    m_customUINum = 0;
                }
                break;
            default:
                break;
        }
        // Reached for every operation code, including 0 and unknown ones, so any of them triggers
        // a redraw.
        UI_Change = true;
    }
    /// <summary>
    /// Rebuilds the whole vector overlay: it destroys every child of the canvas, then creates one
    /// VectorLine per stored shape, layer by layer from 0 to 9.
    /// </summary>
    void Fresh_UI(List<Dictionary<string, CustomUIData>> Fresh_Custom_UI)
    {
        if (VectorLine_Canvas)
        {
            // GameObject.Destroy takes effect at the end of the frame, so iterating the children
            // while destroying them does not change the loop.
            foreach (Transform linetransform in VectorLine_Canvas.transform)
            {
                GameObject.Destroy(linetransform.gameObject);
            }
        }
        // The count includes shapes that are later skipped for a bad colour or zero width.
        ui_num = 0;
        for (int i = 0; i < MAX_CustomUI_Layer; i++)
        {
            if (Fresh_Custom_UI[i].Count != 0)
            {
                ui_num += Fresh_Custom_UI[i].Count;
                foreach (string key in Fresh_Custom_UI[i].Keys)
                {
                    CustomUIData Curdata = Fresh_Custom_UI[i][key];
                    // Width is scaled by the horizontal factor and truncated. For example, width 1
                    // at a scale of 0.5 gives 0, and such shapes are skipped below.
                    int Line_width = (int)(Convert.ToInt32(Curdata.width)*width_scale);
                    // x values and radius scale with width and y values with height; on 1280x720,
                    // a start_x of 960 becomes 640. The results are cast back to UInt16.
                    Curdata.start_x = (UInt16)(Curdata.start_x * width_scale);
                    Curdata.start_y = (UInt16)(Curdata.start_y * height_scale);
                    Curdata.end_x = (UInt16)(Curdata.end_x * width_scale);
                    Curdata.end_y = (UInt16)(Curdata.end_y * height_scale);
                    Curdata.radius = (UInt16)(Curdata.radius * width_scale);
                    int graphic_type = Convert.ToInt32(Curdata.graphic_type);
                    int Color_id = Convert.ToInt32(Curdata.color);
                    // A colour id outside the nine palette entries skips the shape.
                    if (Color_id < 0 || Color_id >= UI_Color.Count)
                        continue;

                    if (Line_width != 0)
                    {
                        switch (graphic_type)
                        {
                            case 0:
                                break;
                            case 1:
                                {
                                    // Type 1 is a straight line between the start and end points.
                                    List<Vector2> lineVector2List = new List<Vector2>();
                                    lineVector2List.Add(new Vector2(Curdata.start_x, Curdata.start_y));
                                    lineVector2List.Add(new Vector2(Curdata.end_x,Curdata.end_y));
                                    VectorLine v1 = new VectorLine(key, lineVector2List, Line_width,LineType.Discrete, Joins.Weld);
                                    v1.SetColor(UI_Color[Color_id]);
                                    v1.Draw();
                                }
                                break;

                            case 2:
                                {
                                    // Type 2 is a rectangle whose corners are the start and end
                                    // points.
                                    VectorLine v1 = new VectorLine(key, new List<Vector2>(8), (float)Line_width, LineType.Discrete, Joins.Weld);
                                    v1.MakeRect(new Vector2((float)Curdata.start_x, (float)Curdata.start_y), new Vector2((float)Curdata.end_x, (float)Curdata.end_y));
                                    v1.SetColor(UI_Color[Color_id]);
                                    v1.Draw();
                                }
                                break;
                            case 3:
                                {
                                    // Type 3 is a circle centred on the start point with the
                                    // scaled radius; this call passes no Joins argument.
                                    VectorLine v1 = new VectorLine(key, new List<Vector2>(200), (float)Line_width, LineType.Discrete);
                                    v1.MakeCircle(new Vector2((float)Curdata.start_x, (float)Curdata.start_y), (float)Curdata.radius);
                                    v1.SetColor(UI_Color[Color_id]);
                                    v1.Draw();
                                }
                                break;
                            case 4:
                                {
                                    // Type 4 is an ellipse centred on the start point, using end_x
                                    // and end_y as its two radii.
                                    VectorLine v1 = new VectorLine(key, new List<Vector2>(200), (float)Line_width, LineType.Discrete, Joins.Weld);
                                    v1.MakeEllipse(new Vector2((float)Curdata.start_x, (float)Curdata.start_y), (float)Curdata.end_x, (float)Curdata.end_y);
                                    v1.SetColor(UI_Color[Color_id]);
                                    v1.Draw();
                                }
                                break;
                            case 5:
                                {
                                    // Type 5 is an arc like the ellipse, drawn between start_angle
                                    // and end_angle.
                                    VectorLine v1 = new VectorLine(key, new List<Vector2>(200), (float)Line_width, LineType.Discrete, Joins.Weld);
                                    v1.MakeArc(new Vector2((float)Curdata.start_x, (float)Curdata.start_y), (float)Curdata.end_x, (float)Curdata.end_y, (float)Curdata.start_angle, (float)Curdata.end_angle);
                                    v1.SetColor(UI_Color[Color_id]);
                                    v1.Draw();
                                }
                                break;
                            case 6:
                                {
                                    // Type 6 is text placed at the start point, with the scaled
                                    // radius passed as its size.
                                    VectorLine v1 = new VectorLine(key, new List<Vector2>(3), (float)Line_width, LineType.Discrete, Joins.Weld);
                                    // The length is the smaller of text_length and the buffer
                                    // size, floored at zero, so a length field longer than the
                                    // buffer cannot overrun it.
                                    int textLength = Curdata.text_length < Curdata.text.Length ? (int)Curdata.text_length : Curdata.text.Length;
                                    textLength = Math.Max(0, textLength);
                                    byte[] bytetext = new byte[textLength];
                                    Array.Copy(Curdata.text, bytetext, textLength);
                                    // The bytes are decoded as ASCII.
                                    string text = System.Text.Encoding.ASCII.GetString(bytetext);
                                    v1.MakeText(text, new Vector2((float)Curdata.start_x, (float)Curdata.start_y), (float)Curdata.radius);
                                    v1.SetColor(UI_Color[Color_id]);
                                    v1.Draw();
                                }
                                break;
                            default:
                                break;
                        }
                    }
                }
            }
        }
        Debug.Log("UI数量: " + ui_num);
        if (VectorLine_Canvas)
        {
            // Every child line is reset to a zero anchored position and unit scale, so that the
            // scaled coordinates are the only thing placing it.
            foreach (RectTransform linetransform in VectorLine_Canvas.transform)
            {
                linetransform.anchoredPosition3D = Vector3.zero;
                linetransform.localScale = Vector3.one;
            }
        }
        // Cleared only after a full rebuild, so a change made by a later DrawCustomUI call is
        // picked up on the next tick.
        UI_Change = false;
    }

}
