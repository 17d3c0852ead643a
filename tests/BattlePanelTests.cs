/*
 * Drives the in-match HUD end to end in a scene built by Game.BuildScene. Each test feeds server
 * messages through Post onto the main event loop, advances time with Game.Frame, Run or Key, and
 * asserts on the shared ClientDataManager data, the panel's child objects and the bytes recorded
 * from SendClientTcpProto events on the uiNet loop. The constructor puts each test in a fresh
 * temporary working directory, marks the client as logged out on team 1 with robotsData[3] as its
 * own robot, subscribes the send recorder and only then builds the scene. Dispose unsubscribes and
 * resets the singleton, the engine loop and the directory. Because ClientDataManager.Instance
 * outlives a test, any state that Dispose does not reset has to be put back by the test that
 * changed it.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The in-match HUD (BattlePanel, BattleState, DeathMaskMgr) in the host's scene: server messages into
/// the data, the HUD and its keys, the timers, the match phases, notifications, the end of the match,
/// the relays, the players' drawings, the server queries, the death masks and the destroyed panel.
/// </summary>
public class BattlePanelTests : IDisposable
{
    /// <summary>
    /// The process-wide singleton, not a copy: every write here is seen by the HUD and by later
    /// tests unless Dispose or the test itself undoes it.
    /// </summary>
    readonly ClientDataManager m_data = ClientDataManager.Instance;
    /// <summary>
    /// A new temporary directory per test instance; the constructor makes it the working directory,
    /// so files the scene writes or reads by relative path land here.
    /// </summary>
    readonly string m_dir = Directory.CreateTempSubdirectory().FullName;
    /// <summary>
    /// Saved so Dispose can restore the working directory before it deletes the temporary one.
    /// </summary>
    readonly string m_oldDir = Directory.GetCurrentDirectory();
    /// <summary>
    /// Every send the client makes is kept, in arrival order, so Sent can find the latest one for
    /// an id. The queue is concurrent because the recorder runs on the uiNet event loop while the
    /// test thread reads it.
    /// </summary>
    readonly ConcurrentQueue<SendClientTcpProtoEvent> m_sent = new ConcurrentQueue<SendClientTcpProtoEvent>();
    /// <summary>
    /// Held in a field so Dispose passes RemoveEvent the same delegate instance that was added; a
    /// new lambda would not match it.
    /// </summary>
    readonly Action<SendClientTcpProtoEvent> m_record;
    readonly GameObject m_canvas;
    readonly BattlePanel m_panel;

    /// <summary>
    /// Order matters here: the working directory and the shared data are set before the scene is
    /// built, and the recorder is subscribed first, so nothing the panel sends while starting up is
    /// missed.
    /// </summary>
    public BattlePanelTests()
    {
        Directory.SetCurrentDirectory(m_dir);
        // 0 is logged out. The relay and gun-switch checks depend on starting logged out and set 1
        // themselves.
        m_data.LoginStatus = 0;
        m_data.ClientTeamID = 1;
        m_data.ClientUserID = 43;
        // The own robot is slot 3. Sync slot 2 is expected to land in robotsData[3], which the
        // tests use as "own".
        m_data.rdata = m_data.robotsData[3];
        m_record = ev => m_sent.Enqueue(ev);
        ThreadPool.Instance.GetEventLoop("uiNet").AddEvent(EventDef.SendClientTcpProto, m_record);
        m_panel = Game.BuildScene();
        m_canvas = m_panel.transform.parent.gameObject;
        // One short frame lets the freshly built scene run its start-up before any test asserts on
        // it.
        Game.Frame(0.01f);
    }

    /// <summary>
    /// Teardown runs in reverse order. The recorder is removed first so no later send is queued,
    /// then the shared data is reset, then the engine loop and the dead handlers are dropped. The
    /// temporary directory is left before it is deleted recursively.
    /// </summary>
    public void Dispose()
    {
        ThreadPool.Instance.GetEventLoop("uiNet").RemoveEvent(EventDef.SendClientTcpProto, m_record);
        m_data.LoginStatus = 0;
        foreach (RobotUIData r in m_data.robotsData)
        {
            r.ClearData();
        }
        m_data.rdata = m_data.robotsData[0];
        // Both rune slots are zeroed because the server-message test sets slot 1 and the hit test
        // sets slot 0.
        m_data.attackRuneStatus[0].status = m_data.attackRuneStatus[1].status = 0;
        EngineLoop.Reset();
        Game.DropDeadHandlers();
        Directory.SetCurrentDirectory(m_oldDir);
        Directory.Delete(m_dir, true);
    }

    // A message as the link reads it off the wire (every array allocated), here from zero bytes.
    static T New<T>()
    {
        // Decodes an all-zero buffer of the struct's marshalled size through
        // ProtoManager.BytesToStruct. Fixed-size arrays inside the message therefore exist, as
        // they would off the wire, and a test can write robotsSyncData[2] or
        // teamsInfo[0].college_name directly.
        return (T)ProtoManager.BytesToStruct(new byte[Marshal.SizeOf(typeof(T))], 0, typeof(T));
    }

    /// <summary>
    /// Hands the message to the main loop as a received proto, then runs one 0.01 s frame so the
    /// handler has run before the caller asserts. A null proto is passed for messages with no body,
    /// such as the version query.
    /// </summary>
    static void Post(int id, object proto)
    {
        ThreadPool.MainLoop.PostEvent(new RecvProtoEvent(id) { proto = proto });
        Game.Frame(0.01f);
    }

    /// <summary>
    /// Advances about the given time in 0.1 s frames. Starting at half a step keeps float drift
    /// from adding or losing a frame at the boundary. For example, Run(1.1f) steps t = 0.05, 0.15 …
    /// 1.05, which is 11 frames or 1.1 s, and Run(2.5f) gives 25 frames.
    /// </summary>
    static void Run(float seconds)
    {
        for (float t = 0.05f; t < seconds; t += 0.1f)
        {
            Game.Frame(0.1f);
        }
    }

    /// <summary>
    /// Sets the key state and runs one frame for the HUD to read it. The key stays in that state
    /// until set again, so the HUD test releases P before pressing it a second time to make that a
    /// fresh press.
    /// </summary>
    static void Key(KeyCode key, bool down)
    {
        Input.SetKey(key, down);
        Game.Frame(0.01f);
    }

    static string[] Names(Transform t)
    {
        // Only direct children, in sibling order, so the array assertions also check the order in
        // which widgets were parented.
        return t.Cast<Transform>().Select(c => c.name).ToArray();
    }

    string LastMessage()
    {
        // The newest line of the message feed, as the tests treat it: the last active UILabel
        // under the message widget.
        return m_panel.msgWidget.GetComponentsInChildren<UILabel>().Last().text;
    }

    byte[] Sent(int id)
    {
        // Pumps until any send with this id has been recorded or the limit of 2000 passes, then
        // returns the most recent one's bytes, or null if none came. An earlier send with the same
        // id ends the wait at once, and a Null check waits out the whole limit.
        Game.PumpUntil(() => m_sent.Any(e => e.protoid == id), 2000);
        return m_sent.LastOrDefault(e => e.protoid == id)?.data;
    }

    [Fact]
    public void ServerMessagesKeepTheDataInStep()
    {
        // A single scripted message whose yawOffset of 30.5 the test expects in MapYawOffset once
        // seat 3 has logged in through the real connection.
        string file = Path.Combine(m_dir, "messages.json");
        File.WriteAllText(file, "[{\"id\":108,\"fields\":{\"yawOffset\":30.5}}]");
        RefereeServer server = new RefereeServer(file);
        server.Start();
        try
        {
            Scene.LoginSeat(m_canvas, 3);
            Assert.True(Game.PumpUntil(() => m_data.MapYawOffset == 30.5f));
        }
        finally
        {
            // In finally, so the client link is closed before the server stops even when the wait
            // above fails.
            UINetManager.Instance.CloseConnect();
            server.Stop();
        }

        // From here on, messages skip the network and go straight onto the main loop. A leftTime
        // of 99.2 is expected to appear as 100 in PrepareCountDownTime, which is rounded up, while
        // GameLeftTime reads 420.
        ServerSync sync = New<ServerSync>();
        sync.leftTime = 99.2f;
        // Sync slots 2 and 8 are expected in robotsData[3] and robotsData[11]. The compass value
        // goes into position.w.
        sync.robotsSyncData[2].curhp = 150;
        sync.robotsSyncData[2].compass = 90;
        sync.robotsSyncData[8].curhp = 80;
        sync.teaminfo[1].TotalHurt = 600;
        Post(ProtoDef.ServerSyncAck, sync);
        Assert.Equal(new[] { 150, 80 }, new[] { m_data.robotsData[3].curHP, m_data.robotsData[11].curHP });
        Assert.Equal(90, m_data.robotsData[3].position.w);
        Assert.Equal(600, (int)m_data.teamInfos[1].totalHurt);
        Assert.Equal(100, m_data.PrepareCountDownTime);
        Assert.Equal(420, m_data.GameLeftTime);

        ServerBaseSync baseSync = New<ServerBaseSync>();
        // The base sync uses the same slot mapping as the full sync: 2 to robotsData[3] and 8 to
        // robotsData[11].
        baseSync.robotsBaseSyncData[2].fixHp = 200;
        baseSync.robotsBaseSyncData[8].type = 2;
        Post(ProtoDef.ServerBaseSyncAck, baseSync);
        Assert.Equal(200, m_data.robotsData[3].fixHP);
        Assert.Equal(2, (int)m_data.robotsData[11].robotType);

        FirstSync first = New<FirstSync>();
        // Progress 2 maps to GAME_STATUS_PREPARING. Status slot 10 lands in robotsData[13], and
        // courtYawOffset replaces the 30.5 that came over the network.
        first.battleFirstData.progress = 2;
        first.battleFirstData.isPaused = true;
        first.robotstatus[10].connState = true;
        first.courtYawOffset = 7;
        Post(ProtoDef.FirstSyncAck, first);
        Assert.Equal(GameStatus.GAME_STATUS_PREPARING, m_data.GameProgressStatus);
        Assert.True(m_data.isPaused);
        Assert.True(m_data.robotsData[13].robotStatus.connState);
        Assert.Equal(7, m_data.MapYawOffset);

        Post(ProtoDef.RobotStatusNotifiy, new RobotStatusNotify { robotUserId = 5, survivalState = true, deathSubState = 6 });
        // No robot has user id 99. The test only needs this notify to leave the state set by the
        // one before it untouched.
        Post(ProtoDef.RobotStatusNotifiy, new RobotStatusNotify { robotUserId = 99 });
        Assert.True(m_data.robotsData[5].robotStatus.survivalState);
        Assert.Equal(6, m_data.robotsData[5].robotStatus.deathSubState);

        TeamNameAndLogos teams = New<TeamNameAndLogos>();
        teams.totalRound = 3;
        teams.records[6] = 2;
        teams.teamsInfo[1].score = 2;
        // The name is padded with zero bytes to the field's length, and the data is expected to
        // read back just "Uni".
        Encoding.UTF8.GetBytes("Uni").CopyTo(teams.teamsInfo[0].college_name, 0);
        Post(ProtoDef.TeamNameAndLogoAck, teams);
        Assert.Equal(3, m_data.totalRound);
        Assert.Equal(2, m_data.records[6]);
        Assert.Equal(2, m_data.ScoreBlue);
        Assert.Equal("Uni", m_data.teamInfos[0].college_name);

        AttackRuneStatusSyncData rune = New<AttackRuneStatusSyncData>();
        rune.attackRuneStatus[1].status = 3;
        Post(ProtoDef.RuneSyncAck, rune);
        // SundryInfo is built directly rather than through New because its asserted field is a
        // plain value, with no array to allocate.
        Post(ProtoDef.SundryInfoSync, new SundryInfo { redShield = 9 });
        SupplySync supply = New<SupplySync>();
        supply.supplyId = 2;
        supply.usableBullets = 50;
        Post(ProtoDef.UpdateSupplyDataSync, supply);
        Assert.Equal(3, m_data.attackRuneStatus[1].status);
        Assert.Equal(9, m_data.sundryInfo.redShield);
        Assert.Equal(50, m_data.supplyStatus[2].usableBullets);
    }

    [Fact]
    public void HudIsBuiltAndKeysSwitchPanelsAndMouse()
    {
        Transform battle = m_panel.transform;
        // Subset, so other children may exist. The two slices below are compared in full and in
        // order.
        Assert.Subset(new HashSet<string>(Names(battle.Find("BattlePanelWigets"))), new HashSet<string> { "MiddlePopupWidget", "TopWidget(Clone)", "RedBaseHP(Clone)", "BlueBaseHP(Clone)", "MessageWidget(Clone)", "BuffWidget(Clone)", "OverLimitHint(Clone)", "BottomHPWidget(Clone)", "AirplaneWidget(Clone)", "DeathWidget(Clone)", "ShootWidget(Clone)" });
        Assert.Equal(new[] { "RobotLevelWidget", "RobotIdentifierWidget(Clone)", "ConnectStatusWidget(Clone)", "SupplyBulletsShow(Clone)" }, Names(battle.Find("LeftSlice")));
        Assert.Equal(new[] { "Mapp(Clone)" }, Names(battle.Find("RightSlice")));
        Assert.Same(battle.Find("BloodLayer/HitHintWidget(Clone)").GetComponent<HitHintWidget>(), m_panel.hitHintWidget);
        Assert.Same(battle.Find("BattlePanelWigets/MessageWidget(Clone)").GetComponent<MessageWidget>(), m_panel.msgWidget);
        Assert.NotNull(m_panel.buffWidget);
        Assert.Equal(new[] { "MaskOverHeat(Clone)" }, Names(battle.Find("HeatLayer")));
        // These four panels hang off the canvas, not the battle panel, and all start hidden with
        // the cursor locked for play.
        GameObject[] panels = { m_panel.tabPanel, m_panel.helpPanel, m_panel.supplyPanel, m_panel.modulePanel };
        Assert.All(panels, p => Assert.Same(m_canvas.transform, p.transform.parent));
        Assert.All(panels, p => Assert.False(p.activeSelf));
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        // The handlers the panel registered on the main loop; others may be registered as well.
        Assert.Subset(new HashSet<int>(ThreadPool.MainLoop.GetAllEvents()), new HashSet<int> { ProtoDef.ServerSyncAck, ProtoDef.ServerBaseSyncAck, ProtoDef.FirstSyncAck, ProtoDef.CurGameProgressAck, ProtoDef.TeamNameAndLogoAck, ProtoDef.HitNotify, ProtoDef.WarningAck, ProtoDef.OverLimit, ProtoDef.WeaponFire, ProtoDef.ResultDataAck, ProtoDef.JudgeMessage, ProtoDef.RobotStatusNotifiy, ProtoDef.RuneSyncAck, ProtoDef.RuneNotify, ProtoDef.MapOffsetAck, ProtoDef.ClientVersionQuery, ProtoDef.ServerToClient, ProtoDef.StudentPCToClient, ProtoDef.UpdateSupplyDataSync, ProtoDef.ElevatorNotify, ProtoDef.ChatAck, ProtoDef.ShowMessage, ProtoDef.SundryInfoSync, ProtoDef.TestTimeDelayClientData, ProtoDef.TestTimeDelayClientComplete });

        // P toggles the module panel and frees the cursor; a second press after a release closes
        // it and locks the cursor again.
        Key(KeyCode.P, true);
        Assert.True(m_panel.modulePanel.activeSelf);
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        Assert.True(Cursor.visible);
        Key(KeyCode.P, false);
        Key(KeyCode.P, true);
        Assert.False(m_panel.modulePanel.activeSelf);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        // F1 is held, not toggled: the help panel shows while the key is down and hides when it
        // comes up.
        Key(KeyCode.F1, true);
        Assert.True(m_panel.helpPanel.activeSelf);
        Key(KeyCode.F1, false);
        Assert.False(m_panel.helpPanel.activeSelf);
        Key(KeyCode.O, true);
        Assert.True(m_panel.supplyPanel.activeSelf);
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        // Tab while the supply panel is open shows the tab panel and closes the supply one;
        // releasing Tab hides the tab panel.
        Key(KeyCode.Tab, true);
        Assert.True(m_panel.tabPanel.activeSelf);
        Assert.False(m_panel.supplyPanel.activeSelf);
        Key(KeyCode.Tab, false);
        Assert.False(m_panel.tabPanel.activeSelf);
        // The supply panel locked the cursor again as it closed.
        Key(KeyCode.RightControl, true);
        Key(KeyCode.L, true);
        Assert.Equal(CursorLockMode.None, Cursor.lockState);

        // The gun switch is for a logged-in hero only.
        Key(KeyCode.Alpha2, true);
        Key(KeyCode.Alpha2, false);
        Assert.Equal(0, m_data.gunType);
        // Logged in and with robotType 2, the same Alpha2 press now selects gun 1. Alpha1 returns
        // to 0 even though Alpha2 is still held.
        m_data.LoginStatus = 1;
        m_data.rdata.robotType = 2;
        Key(KeyCode.Alpha2, true);
        Assert.Equal(1, m_data.gunType);
        Key(KeyCode.Alpha1, true);
        Assert.Equal(0, m_data.gunType);
    }

    [Fact]
    public void VideoLinkReportEveryHalfSecondAndWatchdogLogsOutWhenServerSyncStops()
    {
        m_data.LoginStatus = 1;
        m_data.current_freq = 3;
        m_data.robotsData[3].fixHP = 500;
        // Ten rounds of a sync plus a 0.25 s frame cover 10 × (0.01 + 0.25) = 2.6 s, and exactly
        // five speed reports are expected in that time.
        for (int i = 0; i < 10; i++)
        {
            Post(ProtoDef.ServerSyncAck, New<ServerSync>());
            Game.Frame(0.25f);
        }
        Assert.Equal(1, m_data.LoginStatus);
        Assert.True(Game.PumpUntil(() => m_sent.Count(e => e.protoid == ProtoDef.TuchuanSpeed) == 5));
        byte[] report = Sent(ProtoDef.TuchuanSpeed);
        Assert.Equal(20, report.Length);
        // Each report is 20 bytes, and its first two int32 fields both carry current_freq.
        Assert.Equal(new[] { 3, 3 }, new[] { BitConverter.ToInt32(report, 0), BitConverter.ToInt32(report, 4) });

        // The syncs stop here. The login is expected to survive a 1.5 s frame and drop after a
        // further 0.6 s. The drop clears the robot's live values such as fixHP but keeps its
        // robotID.
        Game.Frame(1.5f);
        Assert.Equal(1, m_data.LoginStatus);
        Game.Frame(0.6f);
        Assert.Equal(0, m_data.LoginStatus);
        Assert.Equal(0, m_data.robotsData[3].fixHP);
        Assert.Equal(3, m_data.robotsData[3].robotID);
    }

    [Fact]
    public void ProgressBuildsEachPhaseWithItsOverlayAndRecordingFollows()
    {
        List<int> capture = new List<int>();
        Action<VideoCaptureEvent> record = ev => capture.Add(ev.status);
        // Records each recording status the HUD raises, to check how often recording starts and
        // stops across the phases.
        ThreadPool.MainLoop.AddEvent(EventDef.VideoCapture, record);
        try
        {
            // Index i is the overlay for phase i + 1, so phase p must show only overlays[p − 1].
            // Ready, for phase 1, must be gone from phase 2 on.
            string[] overlays = { "Ready(Clone)", "Preparing(Clone)", "Selfchecking(Clone)", "Freeze(Clone)", "Fighting(Clone)" };
            Assert.Contains("Ready(Clone)", Names(m_panel.transform));
            Assert.Equal(GameStatus.GAME_STATUS_FREE, m_data.GameProgressStatus);
            // Opened so the test can check that moving through the phases closes it.
            m_panel.tabPanel.SetActive(true);
            for (int p = 2; p <= 6; p++)
            {
                Post(ProtoDef.CurGameProgressAck, new CurrentProgress { curProgress = p, isPaused = p == 3 });
                Assert.Equal(p, m_data.GameProgressStatus);
                Assert.Equal(p == 3, m_data.isPaused);
                string[] names = Names(m_panel.transform);
                Assert.Equal(overlays.Select((o, i) => i == p - 1), overlays.Select(o => names.Contains(o)));
                // The mouse-check overlay is expected only in phases 2 and 3, and only phase 3 is
                // sent as paused.
                Assert.Equal(p == 2 || p == 3, names.Contains("CheckMouse(Clone)"));
                ServerSync left = New<ServerSync>();
                // A leftTime of 3.2 rounds up to 4: the test expects "0:04" in phase 2, the
                // Time_Freeze4 sprite in phase 4 and a GameCountDownTime of 4 in phase 5.
                left.leftTime = 3.2f;
                Post(ProtoDef.ServerSyncAck, left);
                Game.Frame(0.1f);
                if (p == 2)
                {
                    Assert.Equal("0:04", m_panel.GetComponentInChildren<PreparingWidget>().textTime.text);
                }
                else if (p == 4)
                {
                    Assert.Equal("Time_Freeze4", m_panel.GetComponentInChildren<FreezeWidget>().imgCountDown.spriteName);
                }
                else if (p == 5)
                {
                    Assert.Equal(4, m_data.GameCountDownTime);
                }
            }
            Assert.Equal(0, m_data.GameCountDownTime);
            Assert.False(m_panel.tabPanel.activeSelf);
            // The same phase again builds nothing.
            Post(ProtoDef.CurGameProgressAck, new CurrentProgress { curProgress = 6 });
            // Recording is expected to start once (1) and stop once (0) over phases 2 to 6;
            // repeating phase 6 adds neither.
            Assert.Equal(new[] { 1, 0 }, capture);
        }
        finally
        {
            ThreadPool.MainLoop.RemoveEvent(EventDef.VideoCapture, record);
        }
    }

    [Fact]
    public void HitsWarningsAndTextsReachTheHud()
    {
        m_data.rdata.curHP = 100;
        UISprite[] fx = m_panel.hitHintWidget.GetComponentsInChildren<HitHintEffect>().Select(e => e.imgEffect).ToArray();
        // Robot 4 is not the own robot, so none of the five hit effects lights up.
        Post(ProtoDef.HitNotify, new HitNotify { robotId = 4, armorNumber = 1 });
        Assert.All(fx, f => Assert.Equal(0f, f.color.a));
        Post(ProtoDef.HitNotify, new HitNotify { robotId = 3, armorNumber = 1 });
        // A hit on armor 1 of the own robot, robot 3, lights effects 0 and 2. Run(1.1f) then lets
        // them fade before the next case.
        Assert.Equal(new[] { true, false, true, false, false }, fx.Select(f => f.color.a > 0.9f));
        Run(1.1f);
        // Over-limit type 6 lights only effect 0. With curHP below zero, type 8 lights nothing.
        Post(ProtoDef.OverLimit, new OverLimitNotify { type = 6 });
        Assert.Equal(new[] { true, false, false, false, false }, fx.Select(f => f.color.a > 0.9f));
        Run(1.1f);
        m_data.rdata.curHP = -1;
        Post(ProtoDef.OverLimit, new OverLimitNotify { type = 8 });
        Assert.Equal(0f, fx[0].color.a);

        Transform warnings = m_panel.warningLayer;
        // The first warning is for own team 1; the second, from team 2, is expected to write the
        // feed's newest line.
        Post(ProtoDef.WarningAck, new WarningNotify { type = 1, team = 1, robotID = 4 });
        Post(ProtoDef.WarningAck, new WarningNotify { type = 1, team = 2, robotID = 12 });
        Assert.Equal("敌方一级警告", LastMessage());
        // Type 2 and type 3 warnings aimed at the own robot each put their own text in the feed,
        // and type 3 shows in red.
        Post(ProtoDef.WarningAck, new WarningNotify { type = 2, team = 1, robotID = 3, leftcredit = 4 });
        Assert.Equal("黄牌警告，你已严重犯规！", LastMessage());
        Post(ProtoDef.WarningAck, new WarningNotify { type = 3, team = 1, robotID = 3, leftcredit = 1 });
        Assert.Equal("红牌警告、再犯规将被罚下!", LastMessage());
        Assert.Equal(Color.red, m_panel.msgWidget.GetComponentsInChildren<UILabel>().Last().color);
        Post(ProtoDef.WarningAck, new WarningNotify { type = 3, team = 1, robotID = 4, leftcredit = 1 });
        // One mask per warning, in arrival order; the two type 3 warnings give the 10 s and 5 s
        // masks.
        Assert.Equal(new[] { "WarningLevel1(Clone)", "WarningLevel2(Clone)", "WarningLevel3_10s(Clone)", "WarningLevel3_5s(Clone)" }, Names(warnings));
        // Warnings count their seconds down and go; so do the own rune's banner and popup.
        Post(ProtoDef.RuneNotify, new RuneNotify { runeId = 22, state = 3 });
        Assert.Contains("BigRune(Clone)", Names(m_panel.transform));
        // Setting the own rune slot to status 3 directly, plus a frame, is expected to pop a
        // middle popup item.
        m_data.attackRuneStatus[0].status = 3;
        Game.Frame(0.01f);
        Assert.NotNull(m_panel.middlePopupWidget.GetComponentInChildren<MiddlePopupItem>());
        Run(5.1f);
        WarningMask left = warnings.GetComponentInChildren<WarningMask>();
        Assert.Equal(new[] { "WarningLevel3_10s(Clone)" }, Names(warnings));
        // After Run(5.1f) only the 10 s mask is left, showing 5 seconds to go.
        Assert.Equal(("三级警告", "5"), (left.txt_title.text, left.time.text));
        Assert.DoesNotContain("BigRune(Clone)", Names(m_panel.transform));
        Assert.Null(m_panel.middlePopupWidget.GetComponentInChildren<MiddlePopupItem>());

        JudgeMessage judge = New<JudgeMessage>();
        Encoding.UTF8.GetBytes("判罚").CopyTo(judge.message, 0);
        Post(ProtoDef.JudgeMessage, judge);
        Assert.Equal("判罚", LastMessage());
        chat_message chat = New<chat_message>();
        // The first byte stays zero, and the test expects an empty line even though an 'x' follows
        // it.
        chat.messages[1] = (byte)'x';
        Post(ProtoDef.ChatAck, chat);
        Assert.Equal("", LastMessage());
        ShowMessage show = New<ShowMessage>();
        Encoding.UTF8.GetBytes("hello").CopyTo(show.msg, 0);
        // Colour code 2 is expected to show in green.
        show.color = 2;
        Post(ProtoDef.ShowMessage, show);
        Assert.Equal("hello", LastMessage());
        Assert.Equal(Color.green, m_panel.msgWidget.GetComponentsInChildren<UILabel>().Last().color);
    }

    [Fact]
    public void ResultPlaysTheEffectThenTheValidatePanel()
    {
        TeamNameAndLogos teams = New<TeamNameAndLogos>();
        Encoding.UTF8.GetBytes("Reds").CopyTo(teams.teamsInfo[0].team_name, 0);
        Post(ProtoDef.TeamNameAndLogoAck, teams);
        // Set before the result arrives; the panel reads it from the shared data when it is built.
        m_data.robotsData[2].robotType = 5;
        ResultDataInfo result = New<ResultDataInfo>();
        result.GameID = 77;
        result.winner = 1;
        result.gameOverReasonID = 2;
        result.total_round = 3;
        result.records[0] = 1;
        result.ScoreRed = 2;
        result.redHits = 300;
        result.blueHits = 200;
        // Slot 8 is read as the red base (1500/2000, so a fill of 0.75) and slot 17 as the
        // connected blue guard, shown as "300/600".
        result.RobotsInfo[8] = new RobotDataInfo { CurHP = 1500, MaxHP = 2000 };
        result.RobotsInfo[17] = new RobotDataInfo { isConnected = true, CurHP = 300, MaxHP = 600 };
        Post(ProtoDef.ResultDataAck, result);
        // The same instance is kept, not a copy, and its fields are spread into the individual
        // result values asserted next.
        Assert.Same(result, m_data.ResultInfo);
        Assert.Equal(new long[] { 2, 1, 3, 77, 1 }, new long[] { m_data.GameOverReason, m_data.WinTeamID, m_data.result_total_round, m_data.result_game_id, m_data.result_records[0] });
        // Winner 1 gives the victory effect on the canvas. It is expected to have faded in by 1.5
        // s and to be replaced by the ValidatePanel after about 2 s more and two extra frames.
        Image fade = m_canvas.transform.Find("VictoryEffect(Clone)").GetComponent<Image>();
        Run(1.5f);
        Assert.InRange(fade.color.a, 0.9f, 1f);
        Run(2f);
        Game.Frame(0.01f);
        Game.Frame(0.01f);
        Assert.DoesNotContain("VictoryEffect(Clone)", Names(m_canvas.transform));
        ValidatePanel panel = m_canvas.GetComponentInChildren<ValidatePanel>();
        Assert.StartsWith("Reds", panel.txt_redName.text);
        // Red guard text stays empty because slot 17's counterpart on the red side was left
        // zeroed.
        Assert.Equal(new[] { "2", "0", "总伤害:300", "200:总伤害", "1500/2000", "", "300/600" }, new[] { panel.txt_redScore.text, panel.txt_blueScore.text, panel.txt_redHits.text, panel.txt_blueHits.text, panel.txt_redbaseHP.text, panel.text_red_guardHp.text, panel.text_blue_guardHp.text });
        Assert.Equal(0.75f, panel.spr_redbaseHP.fillAmount);
        Assert.Equal(new[] { "R1", "R2", "R3", "R4", "R5", "R6" }, panel.grid_red.GetComponentsInChildren<ValidateRobotInfo>().Select(r => r.txt_robotName.text));
        Assert.Equal(new[] { "B1", "B2", "B3", "B4", "B5", "B6" }, panel.grid_blue.GetComponentsInChildren<ValidateRobotInfo>().Select(r => r.txt_robotName.text));
        // A row whose robot sent no data shows "-/-".
        Assert.Equal("-/-", panel.grid_red.GetChild(1).GetComponent<ValidateRobotInfo>().txt_robotHP.text);
        MiddleData middle = panel.GetComponentInChildren<MiddleData>();
        Assert.Equal("红方胜利", middle.txt_winnerLabel.text);
        // The base label is taken from WinReasonStr.winReasonStrList at the gameOverReasonID of 2.
        Assert.Equal(WinReasonStr.winReasonStrList[2], middle.txt_baseLabel.text);

        // A new result replaces the panel; the effect follows the winner and the end reason.
        Resources.Register("Prefabs/UI/ResultPrefab/TieEffect", EngineLoop.CreatePrefab("Shutdown"));
        // Each result is expected to add its effect as the canvas's last child and to remove the
        // previous ValidatePanel straight away.
        foreach (var (winner, reason, effect) in new[] { (2, 1, "DefeatedEffect(Clone)"), (3, 1, "TieEffect(Clone)"), (3, 8, "Shutdown(Clone)") })
        {
            result.winner = (byte)winner;
            result.gameOverReasonID = (byte)reason;
            Post(ProtoDef.ResultDataAck, result);
            Assert.Equal(effect, Names(m_canvas.transform).Last());
            Assert.Null(m_canvas.GetComponentInChildren<ValidatePanel>());
        }
    }

    [Fact]
    public void OlderResultPanelShowsTheReasonAndCountsHpUpEvenForASmallMax()
    {
        // Builds a wired ResultPanel prefab by hand. Red and blue rows share one item prefab
        // carrying ResultAddingBlood, and the base counter is set to count its text up.
        ResultPanel prefab = Scene.Wired<ResultPanel>("ResultPanel");
        prefab.prefabRedItem = Scene.Wired<ResultRobotInfo>("RedItem").gameObject;
        Scene.Wire(prefab.prefabRedItem.AddComponent<ResultAddingBlood>());
        prefab.prefabBlueItem = prefab.prefabRedItem;
        prefab.redBaseAni.m_bTextAdding = true;
        ResultPanel panel = UnityEngine.Object.Instantiate(prefab.gameObject, m_canvas.transform).GetComponent<ResultPanel>();
        ResultDataInfo result = New<ResultDataInfo>();
        result.gameOrder = 1;
        result.winner = 2;
        Encoding.UTF8.GetBytes("基地被摧毁").CopyTo(result.gameOverReason, 0);
        // Slot 1 is a type 2 robot at 0 HP, and the first red row is expected to show R1, the hero
        // head sprite and the destroyed text. Slot 8 at 50/100 is the red base.
        result.RobotsInfo[1] = new RobotDataInfo { RobotType = 2, CurHP = 0 };
        result.RobotsInfo[8] = new RobotDataInfo { CurHP = 50, MaxHP = 100 };
        panel.SetResultData(result);
        // 60 frames of 0.01 s give the count-up time to reach 50 even though the maximum is only
        // 100.
        for (int i = 0; i < 60; i++)
        {
            Game.Frame(0.01f);
        }
        Assert.Equal(new[] { "第一局", "蓝方获胜", "基地被摧毁", "50", "50" }, new[] { panel.textGameOrder.text, panel.textWinerName.text, panel.textWinerDescription.text, panel.redBaseAni.textCurHp.text, panel.textRedAllHP.text });
        Assert.Equal(0.5f, panel.redBaseAni.imgSlider.fillAmount);
        ResultRobotInfo first = panel.transGridRed.GetChild(0).GetComponent<ResultRobotInfo>();
        Assert.Equal(new[] { "R1", "已被摧毁" }, new[] { first.textName.text, first.GetComponent<ResultAddingBlood>().textCurHp.text });
        Assert.Same(panel.spRedHero, first.imgHead.sprite);
    }

    // A player's message: the header then the content.
    static CommunicationByteData Comm(ushort dataid, ushort receiver, object content)
    {
        // The Communication header struct comes first in data with sender 3, and the body follows
        // it. A byte array body is copied as it is; any other value is marshalled first.
        CommunicationByteData proto = New<CommunicationByteData>();
        byte[] header = ProtoManager.StructToBytes(new Communication { dataid = dataid, senderid = 3, receiverid = receiver });
        header.CopyTo(proto.data, 0);
        byte[] body = content as byte[] ?? ProtoManager.StructToBytes(content);
        body.CopyTo(proto.data, header.Length);
        return proto;
    }

    [Fact]
    public void RelayBetweenStudentPcServerAndClientAndCustomData()
    {
        // To the server: only logged in, as ClientToServer with the own student PC as sender.
        Post(ProtoDef.StudentPCToClient, Comm(0x0200, 1, new byte[] { 9 }));
        // Not logged in, so nothing is relayed; the call waits out Sent's whole limit before
        // returning null.
        Assert.Null(Sent(ProtoDef.ClientToServer));
        m_data.LoginStatus = 1;
        Post(ProtoDef.StudentPCToClient, Comm(0x0200, 1, new byte[] { 9 }));
        byte[] sent = Sent(ProtoDef.ClientToServer);
        Assert.Equal(130, sent.Length);
        // The relayed message is 130 bytes, with dataid, sender and receiver as ushorts at offsets
        // 2, 4 and 6 and the payload at 8. The sender 3 is replaced by 515.
        Assert.Equal(new[] { 0x0200, 515, 1 }, new int[] { BitConverter.ToUInt16(sent, 2), BitConverter.ToUInt16(sent, 4), BitConverter.ToUInt16(sent, 6) });
        Assert.Equal(9, sent[8]);
        // To another client: also through the server.
        Post(ProtoDef.StudentPCToClient, Comm(0x0200, 260, new byte[] { 8 }));
        // The earlier ClientToServer send would satisfy Sent at once, so the test pumps until the
        // latest one carries payload 8.
        Assert.True(Game.PumpUntil(() => Sent(ProtoDef.ClientToServer)[8] == 8));

        // From the server to the student PC: onto its link as an A5 frame.
        ConcurrentQueue<byte[]> toStudent = new ConcurrentQueue<byte[]>();
        Action<SendStudentPcProtoEvent> onStudent = ev => toStudent.Enqueue(ev.data);
        ThreadPool.StudentPCLoop.AddEvent(EventDef.SendStudentPcProto, onStudent);
        try
        {
            CommunicationByteData forStudent = Comm(0x0200, 515, new byte[] { 7 });
            Post(ProtoDef.ServerToClient, forStudent);
            Assert.True(Game.PumpUntil(() => toStudent.Count == 1));
            byte[] frame = toStudent.Single();
            Assert.Equal(0xA5, frame[0]);
            // After an A5 start byte and a FrameHeader, the next 130 bytes are the whole
            // CommunicationByteData, unchanged.
            Assert.Equal(ProtoManager.StructToBytes(forStudent), frame.Skip(Marshal.SizeOf(typeof(FrameHeader))).Take(130));
        }
        finally
        {
            ThreadPool.StudentPCLoop.RemoveEvent(EventDef.SendStudentPcProto, onStudent);
        }

        // To this client: text into the feed, custom data into the data, shown by the custom widget.
        Post(ProtoDef.ServerToClient, Comm(0x0201, 259, Encoding.UTF8.GetBytes("hi")));
        Assert.Equal("hi", LastMessage());
        // Clicking the custom page's open button adds the CustomWidget under RightSlice, where the
        // test then finds it.
        EventDelegate.Execute(Scene.OpenSettingsPage(m_canvas, Scene.CustomPage).GetComponentInChildren<CustomSettingWidget>().btnOpen.onClick);
        CustomWidget widget = m_panel.transform.Find("RightSlice").GetComponentInChildren<CustomWidget>();
        // Data id 0xD180 from the student PC carries custom values. Mask 5 is binary 000101, so of
        // six indicators numbers 0 and 2 are green and the other four red.
        Post(ProtoDef.StudentPCToClient, Comm(0xD180, 259, new ClientCustomData { data1 = 1.5f, data2 = 2, data3 = -3, mask = 5 }));
        Assert.Equal(new[] { 1.5f, 2, -3 }, new[] { m_data.data1, m_data.data2, m_data.data3 });
        Game.Frame(0.01f);
        Assert.Equal(new[] { "1.5", "2", "-3" }, new[] { widget.textCustomData1.text, widget.textCustomData2.text, widget.textCustomData3.text });
        Assert.Equal(new[] { "green", "red", "green", "red", "red", "red" }, widget.customDataGrid.GetComponentsInChildren<UISprite>().Select(s => s.spriteName));
        // The singleton keeps these, and Dispose does not clear them, so they are zeroed here for
        // later tests.
        m_data.data1 = m_data.data2 = m_data.data3 = 0;
        m_data.mask = 0;
    }

    /// <summary>
    /// The key goes into the first two bytes of graphic_name, low byte first, so key 300 is stored
    /// as 44, 1. End point and radius are fixed so every figure is drawable.
    /// </summary>
    static CustomUIData Figure(byte op, byte type, int key, byte layer, byte width = 2)
    {
        CustomUIData d = New<CustomUIData>();
        d.operate_type = op;
        d.graphic_type = type;
        d.graphic_name[0] = (byte)key;
        d.graphic_name[1] = (byte)(key >> 8);
        d.layer = layer;
        d.width = width;
        d.end_x = d.end_y = 100;
        d.radius = 10;
        return d;
    }

    [Fact]
    public void PlayersFiguresAreAddedChangedDeletedAndClearedPerLayer()
    {
        Transform lines = GameObject.Find("VectorCanvas").transform;
        Assert.Equal(0, lines.childCount);
        for (byte type = 1; type <= 6; type++)
        {
            // Types 1 to 6 with key = type, on layer type % 2: even keys go to layer 0 and odd
            // keys to layer 1.
            m_panel.DrawCustomUI(Figure(1, type, type, (byte)(type % 2)));
        }
        // A second add of key 1, a change to the missing key 7 and a width-0 add of key 9. The
        // counter is expected to read 7 while only the six objects show, layer 0 first and then
        // layer 1.
        m_panel.DrawCustomUI(Figure(1, 1, 1, 1));
        m_panel.DrawCustomUI(Figure(2, 3, 7, 1));
        m_panel.DrawCustomUI(Figure(1, 1, 9, 2, 0));
        Game.Frame(0.31f);
        Assert.Equal(7, m_panel.ui_num);
        Assert.Equal(new[] { "0200000000", "0400000000", "0600000000", "0100000000", "0300000000", "0500000000" }, Names(lines));

        // Operation 3 deletes key 2, and operation 4 clears all of layer 1, leaving keys 4 and 6.
        m_panel.DrawCustomUI(Figure(3, 1, 2, 0));
        m_panel.DrawCustomUI(Figure(4, 0, 0, 1));
        Game.Frame(0.31f);
        Assert.Equal(new[] { "0400000000", "0600000000" }, Names(lines));
        // Through the relay, from a player's robot.
        Post(ProtoDef.ServerToClient, Comm(0x0100, 259, Figure(1, 2, 8, 5)));
        Game.Frame(0.31f);
        Assert.Contains("0800000000", Names(lines));

        // At most 200 figures.
        for (int i = 0; i < 205; i++)
        {
            m_panel.DrawCustomUI(Figure(1, 1, 300 + i, 3));
        }
        Game.Frame(0.31f);
        // 205 adds on top of the two left stop at 200.
        Assert.Equal(200, m_panel.ui_num);

        // The settings widget's clear and hide buttons.
        CustomSettingWidget settings = Scene.OpenSettingsPage(m_canvas, Scene.CustomPage).GetComponentInChildren<CustomSettingWidget>();
        // The destroy button removes every figure. The disappear button hides the whole
        // VectorCanvas instead.
        EventDelegate.Execute(settings.btnUIDestroy.onClick);
        Game.Frame(0.31f);
        Assert.Equal(0, lines.childCount);
        EventDelegate.Execute(settings.btnUIDisappear.onClick);
        Assert.False(lines.gameObject.activeSelf);
    }

    [Fact]
    public void VersionQueryIsAnsweredAndDelayTestsEchoed()
    {
        int[] version = { 1, 2, 3, 4 };
        // Cleared again right after the query, so the expected reply proves the version bytes were
        // taken while the query was handled: four int32 values, 16 bytes.
        version.CopyTo(m_data.Version, 0);
        Post(ProtoDef.ClientVersionQuery, null);
        Array.Clear(m_data.Version);
        Assert.Equal(version.SelectMany(BitConverter.GetBytes), Sent(ProtoDef.ClientVersionAck));

        TestTimeDelayClientData data = New<TestTimeDelayClientData>();
        data.seq = 9;
        data.curTime = 1234;
        Post(ProtoDef.TestTimeDelayClientData, data);
        // The delay probe is echoed back byte for byte, and the completion count is recorded as a
        // uint.
        Assert.Equal(ProtoManager.StructToBytes(data), Sent(ProtoDef.TestTimeDelayClientDataAck));
        Post(ProtoDef.TestTimeDelayClientComplete, new TestTimeDelayClientComplete { count = 7 });
        Assert.Equal(BitConverter.GetBytes(7u), Sent(ProtoDef.TestTimeDelayClientRecord));
    }

    [Fact]
    public void OwnDeathMasksFollowTheSubState()
    {
        Transform layer = m_panel.GetComponentInChildren<DeathMaskMgr>().parentLayer;
        // The HUD sees the edits below to this same object, so it is shared with rdata rather than
        // copied.
        RobotStatus status = m_data.rdata.robotStatus;
        status.connState = true;
        status.deathSubState = 6;
        Game.Frame(0.1f);
        Assert.Equal(new[] { "WaitRescue(Clone)" }, Names(layer));
        GameObject shown = layer.GetChild(0).gameObject;
        Game.Frame(0.1f);
        // The same object is still there a frame later, so an unchanged sub-state does not rebuild
        // its mask.
        Assert.Same(shown, layer.GetChild(0).gameObject);

        status.deathSubState = 5;
        m_data.rdata.remaindReviveTime = 2.1f;
        Game.Frame(0.1f);
        Game.Frame(0.1f);
        Assert.Equal(new[] { "Rescuing(Clone)" }, Names(layer));
        RescueMask rescue = layer.GetComponentInChildren<RescueMask>();
        // Sub-state 5 with a revive time of 2.1 shows the rescuing mask with "3", and survival
        // then swaps it for the revive mask, which goes after about 1.2 s.
        Assert.Equal(("3", "正在复活"), (rescue.time.text, rescue.textRescue.text));
        status.survivalState = true;
        Game.Frame(0.1f);
        Assert.Equal(new[] { "Revive(Clone)" }, Names(layer));
        Run(1.2f);
        Assert.Empty(Names(layer));

        // Robots 6 and 16 are fouled out whatever the sub-state: the mask stays, and goes without a flash.
        m_data.rdata = m_data.robotsData[6];
        RobotStatus six = m_data.rdata.robotStatus;
        six.connState = true;
        six.deathSubState = 5;
        Game.Frame(0.1f);
        shown = layer.GetChild(0).gameObject;
        Game.Frame(0.1f);
        Assert.Equal(new[] { "FoulOut(Clone)" }, Names(layer));
        Assert.Same(shown, layer.GetChild(0).gameObject);
        Assert.Equal("罚下", layer.GetComponentInChildren<FoulOutMask>().title_txt.text);
        six.survivalState = true;
        Game.Frame(0.1f);
        Assert.Empty(Names(layer));

        // Sub-state 8 with a revive countdown is a foul-out too; a disconnect or the end of the match removes the mask.
        m_data.rdata = m_data.robotsData[3];
        // The status variable still points at robotsData[3]'s RobotStatus, so these edits apply to
        // the robot just put back.
        status.survivalState = false;
        status.deathSubState = 8;
        m_data.rdata.curRebornCD = 10;
        Game.Frame(0.1f);
        Assert.Equal(new[] { "FoulOut(Clone)" }, Names(layer));
        status.connState = false;
        Game.Frame(0.1f);
        Assert.Empty(Names(layer));
        status.connState = true;
        status.deathSubState = 6;
        Game.Frame(0.1f);
        // Phase 6, the same end phase as in the progress test, removes the wait-rescue mask.
        Post(ProtoDef.CurGameProgressAck, new CurrentProgress { curProgress = 6 });
        Game.Frame(0.1f);
        Assert.Empty(Names(layer));
    }

    [Fact]
    public void DestroyedSequenceWarnsThenShowsTheCausesAndPie()
    {
        DestroyedPanel prefab = Scene.Register<DestroyedPanel>("Prefabs/DestroyedPanel/DestroyedPanel");
        PieWidget pie = prefab.pieWidget;
        // Nine distinct opaque colours and a zero-fill slice prefab so the pie can be built and
        // its fills and colours read back.
        pie.colors = Enumerable.Range(0, 9).Select(i => new Color(i / 10f, 0, 0, 1)).ToArray();
        pie.prefabImgPie.AddComponent<Image>().fillAmount = 0;
        pie.piesView = pie.gameObject;
        m_data.rdata.robotStatus.deathSubState = 6;
        m_data.rdata.curRebornCD = 10;
        m_data.rdata.sigWarningLevel3 = true;
        m_data.rdata.hpChangeDetailPct = new hp_change_detail_pct { byattack = 0.25f, byoverheat = 0.75f };
        RobotDeathSequence seq = new RobotDeathSequence(m_panel.transform);
        Game.Frame(0.1f);
        // One frame of the sequence consumes the level-3 flag and shows its warning panel; the
        // destroyed panel follows only later.
        Assert.False(m_data.rdata.sigWarningLevel3);
        Assert.Contains("WarningPanel_Level3(Clone)", Names(m_panel.transform));
        Assert.Null(m_panel.GetComponentInChildren<DestroyedPanel>());

        Run(2.5f);
        DestroyedPanel panel = m_panel.GetComponentInChildren<DestroyedPanel>();
        // Shares are printed with one decimal. The attack text is red and the zero kill text
        // white.
        Assert.Equal(new[] { "ByAttack: 25.0%", "OverHeat: 75.0%", "ByKill: 0.0%" }, new[] { panel.textByAttack.text, panel.textOverHeat.text, panel.textByKill.text });
        Assert.Equal(new[] { Color.red, Color.white }, new[] { panel.textByAttack.color, panel.textByKill.color });
        Assert.Equal("可复活", panel.textSubDeathState.text);
        Run(3f);
        Image[] slices = panel.pieWidget.GetComponentsInChildren<Image>();
        // Only the two non-zero causes get slices. The first covers 0.25 of a turn, 90°, and the
        // second sits at 270°, which is how eulerAngles reports a −90° turn.
        Assert.Equal(new[] { 0.25f, 0.75f }, slices.Select(s => s.fillAmount));
        Assert.Equal(new[] { panel.imgAttack.color, panel.imgOverHeat.color }, slices.Select(s => s.color));
        Assert.Equal(270f, slices[1].transform.eulerAngles.z, 3);

        // Return closes the destroyed panel; Release then removes the level-3 warning panel after
        // one more frame.
        Key(KeyCode.Return, true);
        Assert.Null(m_panel.GetComponentInChildren<DestroyedPanel>());
        seq.Release();
        Game.Frame(0.01f);
        Assert.DoesNotContain("WarningPanel_Level3(Clone)", Names(m_panel.transform));
    }
}
