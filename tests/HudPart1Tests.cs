/*
 * Builds the battle scene for each test and drives its HUD widgets the way the program feeds them.
 * Tests set fields of the shared ClientDataManager, post protocol messages onto the main loop or
 * hold keys for a frame, then run engine frames so the widgets redraw before the asserts. Hud's
 * constructor runs Game.Start before building the scene, because the build uses the main loop that
 * the started game creates. Dispose returns the singleton's data to empty after every test, since
 * the same instance outlives each test instance xUnit creates.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using UnityEngine;
using Xunit;

/// <summary>
/// The HUD as the start builds it: the host's scene with the battle panel, run until the panel has
/// made its widgets. The tests find the widgets there, feed ClientDataManager as the server's
/// messages do, and read them back after engine frames.
/// </summary>
public abstract class Hud : IDisposable
{
    /// <summary>
    /// Static and shared by every test: whatever a test writes here stays until Dispose clears it,
    /// and the next scene's widgets read it on their first frame.
    /// </summary>
    protected static readonly ClientDataManager d = ClientDataManager.Instance;
    protected readonly GameObject canvas;
    protected readonly BattlePanel panel;

    protected Hud()
    {
        Game.Start();
        // BuildScene resets the engine loop, drops handlers left by destroyed panels of earlier
        // tests and runs one frame; the panel's parent is the root that Find searches.
        panel = Game.BuildScene();
        canvas = panel.transform.parent.gameObject;
        Game.Frame(0.01f);
    }

    /// <summary>
    /// xUnit calls this after each test. It clears every robot, points rdata back at robot 0
    /// because tests repoint it, zeroes login, team, progress, scores and round records, and
    /// replaces or empties the sundry, rune and supply data, so nothing a test set reaches the next
    /// scene.
    /// </summary>
    public void Dispose()
    {
        foreach (RobotUIData r in d.robotsData)
        {
            r.ClearData();
        }
        d.rdata = d.robotsData[0];
        d.LoginStatus = d.studentLoginStatus = d.ClientTeamID = d.GameProgressStatus = 0;
        d.gunType = 0;
        d.isPaused = d.oldVideoIsPlaying = false;
        d.ScoreRed = d.ScoreBlue = d.currentRound = d.totalRound = 0;
        Array.Clear(d.records);
        d.sundryInfo = new SundryInfo();
        Array.Clear(d.attackRuneStatus);
        Array.Clear(d.supplyStatus);
        GameManager.Instance.bReadUserInput = true;
        EngineLoop.Reset();
    }

    /// <summary>The first widget of that type in the scene, shown or not.</summary>
    protected T Find<T>() where T : Component
    {
        return canvas.GetComponentInChildren<T>(true);
    }

    // A connected, joined, living robot of that type and HP.
    protected static RobotUIData Bot(int id, byte type, int cur, int fix)
    {
        // Works on the shared entry in place and returns it, so later changes through the returned
        // reference reach the widgets. Only HP, type and the three status flags are set; level,
        // death sub-state, module state and the other fields keep what Dispose left.
        RobotUIData r = d.robotsData[id];
        r.robotType = type;
        r.curHP = cur;
        r.fixHP = fix;
        r.robotStatus.connState = r.robotStatus.joinState = r.robotStatus.survivalState = true;
        return r;
    }

    /// <summary>
    /// Runs Math.Round(seconds / dt) frames of dt seconds: Run(0.3f) runs 3 frames of 0.1 s,
    /// Run(2.1f) runs 21 and Run(10f) runs 100. Each frame first drains the main loop, so a posted
    /// message is handled in the first frame.
    /// </summary>
    internal static void Run(float seconds, float dt = 0.1f)
    {
        for (int i = 0; i < Math.Round(seconds / dt); i++)
        {
            Game.Frame(dt);
        }
    }

    /// <summary>
    /// Only queues the message; its handlers run when the next Game.Frame drains the main loop,
    /// which is why every Post is followed by a frame.
    /// </summary>
    internal static void Post(int id, object proto)
    {
        ThreadPool.MainLoop.PostEvent(new RecvProtoEvent(id) { proto = proto });
    }

    /// <summary>
    /// Holds the key down for one 0.01 s frame and then releases it, so a widget reacting to the
    /// key sees a single press.
    /// </summary>
    protected static void Key(KeyCode key)
    {
        Input.SetKey(key, true);
        Game.Frame(0.01f);
        Input.SetKey(key, false);
    }
}

/// <summary>
/// The battle HUD widgets of part 1: top bar, base panels, the Tab panel, the bottom bar, the
/// identifier, the lights, the warning, the heat mask, and the sentry slot of the validate panel.
/// </summary>
public class HudPart1Tests : Hud
{
    [Fact]
    public void TopBarShowsPortraitsWithHpTypeLevelBanReviveAndTheClock()
    {
        d.LoginStatus = 1;
        d.GameProgressStatus = 5;
        d.GameCountDownTime = 125;
        // Robots 11, 12 and 13 appear in blue slots 0, 1 and 2. Robot 5, at 30 of 200 HP and level
        // 2, fills red slot 0 to 0.15 with a blinking low-HP overlay. Robot 11 is dead with the
        // fouling sub-state, so its ban marker shows. Robot 13 is dead with 2.1 s of revive time,
        // which reads 3. The 125 s countdown reads 2:05. Red slot 4 shows id 1, a robot this test
        // did not set up, greyed with the plain background.
        RobotUIData hero = Bot(5, 2, 30, 200);
        hero.level = 2;
        RobotUIData banned = Bot(11, 1, 0, 100);
        banned.robotStatus.survivalState = false;
        banned.robotStatus.deathSubState = ProtoDef.RobotDeathSubState.RDS_FOULING;
        Bot(13, 1, 0, 100).robotStatus.deathSubState = ProtoDef.RobotDeathSubState.RDS_DEAD;
        d.robotsData[13].remaindReviveTime = 2.1f;
        RobotUIData low = Bot(12, 3, 30, 200);
        Run(0.3f);

        TopWidget top = Find<TopWidget>();
        RedHeadShootInfo red = top.arr_red[0].GetComponent<RedHeadShootInfo>();
        Assert.Equal("5", red.robotId.text);
        Assert.Equal(0.15f, red.robotHP.fillAmount, 3);
        Assert.Equal("robot_head_red_hero", red.robotBG.spriteName);
        Assert.Equal("英雄", red.robotTypeLabel.text);
        Assert.Equal("prefab_level2(Clone)", red.transform_level.GetChild(0).name);
        Assert.InRange(red.robotHPLow.alpha, 0.3f, 0.99f);
        RedHeadShootInfo offline = top.arr_red[4].GetComponent<RedHeadShootInfo>();
        Assert.Equal("1", offline.robotId.text);
        Assert.Equal(Color.gray, offline.robotBG.color);
        Assert.Equal("robot_head_red_bg", offline.robotBG.spriteName);
        BlueHeadShootInfo ban = top.arr_blue[0].GetComponent<BlueHeadShootInfo>();
        Assert.True(ban.robotBan.gameObject.activeSelf);
        BlueHeadShootInfo revive = top.arr_blue[2].GetComponent<BlueHeadShootInfo>();
        Assert.Equal("3", revive.robotRebornTime.text);
        Assert.Equal("2:05", top.GetComponentInChildren<GameTimeWidget>().time.text);

        // A new max alone redraws the fill; after a death the low-HP blink comes back.
        hero.fixHP = 300;
        low.curHP = 0;
        d.GameProgressStatus = 4;
        Game.Frame(0.1f);
        // 30 of 300 HP gives 0.1. Progress 4 shows the clock as 0:00, although the countdown field
        // still holds 125.
        Assert.Equal(0.1f, red.robotHP.fillAmount, 3);
        BlueHeadShootInfo blink = top.arr_blue[1].GetComponent<BlueHeadShootInfo>();
        Assert.Equal(0f, blink.robotHPLow.alpha);
        Assert.Equal("0:00", top.GetComponentInChildren<GameTimeWidget>().time.text);
        low.curHP = 30;
        Run(0.3f);
        Assert.InRange(blink.robotHPLow.alpha, 0.3f, 0.99f);
    }

    [Fact]
    public void BasePanelShowsHpShieldAerialSentryEmblemAndWarnsOfAttacksOncePerTenSeconds()
    {
        // Robot 8 (type 6) feeds the RedBaseHP panel: 1000 of 5000 HP shows as 0.2 with the slider
        // blinking, while 2900 of 5000 later leaves its alpha at 1.
        d.ClientTeamID = 1;
        RobotUIData b = Bot(8, 6, 1000, 5000);
        d.teamInfos[0].college_name = "college_x";
        d.sundryInfo = new SundryInfo
        {
            redHasShield = true, redShield = 25, redHasAirplane = true, redAirplaneAlive = true, redAirplanePowerOn = true,
            redAirplaneShootime = 15, fixAirplaneShootime = 30, redAirplaneBullets = 100, curRedDefenceTime = 12,
        };
        HorizontalHPSlider p = panel.transform.Find("BattlePanelWigets/RedBaseHP(Clone)").GetComponent<HorizontalHPSlider>();
        // Adds a sprite named college_x to the emblem's atlas, so team 0's college name has a
        // matching sprite for the emblem to take.
        p.collegeIcon.atlas.spriteList.Add(new UISpriteData { name = "college_x" });
        // Counts the base-attack lines in the message feed; each new warning raises the count.
        Func<int> attacks = () => panel.msgWidget.GetComponentsInChildren<UILabel>().Count(l => l.text == "我方基地正在被攻击");
        Run(0.3f);
        Assert.Equal("1000", p.baseValue.text);
        Assert.Equal(0.2f, p.baseSlider.fillAmount, 3);
        Assert.InRange(p.baseSlider.alpha, 0.5f, 0.99f);
        Assert.True(p.Shield.activeSelf);
        Assert.Equal(0.5f, p.shieldSlide.fillAmount, 3);
        Assert.Equal("base_hp_shield_red", p.shielEffect.spriteName);
        Assert.Equal(Color.green, p.airplane.color);
        // Airplane shoot time 15 of 30 gives 0.5. The guard shows its 12 s defence time and not
        // its info while redHasGuard is unset.
        Assert.Equal(0.5f, p.airplaneEnergy.fillAmount, 3);
        Assert.Equal("100", p.airplaneBullets.text);
        Assert.True(p.guard.activeSelf && p.guardTime.activeSelf && !p.guardInfo.activeSelf);
        Assert.Equal("12s", p.guardTimeLabel.text);
        Assert.Equal("college_x", p.collegeIcon.spriteName);

        // Two drops within 0.2 s give one warning. After the 100 frames of Run(10f), HP is raised
        // to 3000 first so that 2900 is a new drop, and that drop gives the second warning.
        b.curHP = 900;
        Game.Frame(0.1f);
        b.curHP = 800;
        Game.Frame(0.1f);
        Assert.Equal(1, attacks());
        Run(10f);
        b.curHP = 3000;
        // With the airplane dead its icon turns grey; once redHasGuard is set, the guard info
        // replaces the time.
        d.sundryInfo.redAirplaneAlive = false;
        d.sundryInfo.redHasGuard = true;
        Game.Frame(0.1f);
        b.curHP = 2900;
        Game.Frame(0.1f);
        Assert.Equal(2, attacks());
        Assert.Equal(1f, p.baseSlider.alpha);
        Assert.Equal(Color.gray, p.airplane.color);
        Assert.True(p.guardInfo.activeSelf && !p.guardTime.activeSelf);
    }

    [Fact]
    public void TopBarShowsTheScoresAndARoundMarkerPerRoundUntilTheNextReadyPhase()
    {
        DisplayRound round = Find<DisplayRound>();
        Func<string[]> markers = () => round.roundArray.Cast<Transform>().Select(t => t.GetComponent<UISprite>().spriteName).ToArray();
        // With nothing set, the first marker shows the empty round-1 sprite and the others are
        // blank. Round 3 of 3 with records 1 and 2 shows red, blue and an empty third, labelled
        // 3rd with scores 1 and 0.
        Assert.Equal(new[] { "win_empty2", "", "" }, markers());
        d.GameProgressStatus = 5;
        d.ScoreRed = 1;
        d.ScoreBlue = 0;
        d.currentRound = d.totalRound = 3;
        d.records[0] = 1;
        d.records[1] = 2;
        Run(0.1f);
        Assert.Equal(new[] { "win_red", "win_blue", "win_empty" }, markers());
        Assert.Equal(("3rd", "1", "0"), (round.curRoundText.text, round.redScoreText.text, round.blueScoreText.text));

        // A posted GAME_READY takes the display back to round 1 with score 0.
        Post(ProtoDef.CurGameProgressAck, new CurrentProgress { curProgress = ProtoDef.GameProgress.GAME_READY });
        Run(0.2f);
        Assert.Equal(new[] { "win_empty2", "", "" }, markers());
        Assert.Equal(("1st", "0"), (round.curRoundText.text, round.redScoreText.text));
    }

    [Fact]
    public void TabPanelShowsEachRobotsHpWithTheSpritesOfItsTypeAndSide()
    {
        // Holding Tab shows the Tab panel. Robot 2 at 150 of 200 HP fills its slot to 0.75, with
        // the red hero sprites and a red id text.
        RobotUIData r = Bot(2, 2, 150, 200);
        Input.SetKey(KeyCode.Tab, true);
        Run(0.2f);
        TeamatesHP team = panel.tabPanel.GetComponent<TeamatesHP>();
        TeamateHeadHP mate = team.GetComponentsInChildren<TeamateHeadHP>().Single(m => m.robotid == 2);
        Assert.Same(team.spHeroRedAlive, mate.hpslider.sprite);
        Assert.Same(team.spHeroDead, mate.imgDead.sprite);
        Assert.Equal(0.75f, mate.hpslider.fillAmount, 3);
        Assert.Equal(new Color(0xFD / 255f, 0x49 / 255f, 0x3F / 255f), mate.textID.color);

        // A max of 300 redraws the fill as 150 / 300 = 0.5; at 0 HP the id text turns grey.
        r.fixHP = 300;
        Game.Frame(0.1f);
        Assert.Equal(0.5f, mate.hpslider.fillAmount, 3);
        r.curHP = 0;
        Game.Frame(0.1f);
        Assert.Equal(Color.gray, mate.textID.color);
    }

    [Fact]
    public void BottomBarShowsHpAndChassisEnergyAndHidesForAerialRobots()
    {
        // Robot 3 is both set up and made rdata. 100 of 200 HP prints 100/200 and fills 0.5; power
        // and cache print with two decimals and their units.
        RobotUIData r = d.rdata = Bot(3, 2, 100, 200);
        r.curPower = 40.5f;
        r.cachePower = 30;
        r.fixCachePowerRecoverableThreshold = 40;
        r.fixCachePowerUnrecoverableThreshold = 60;
        Run(0.2f);
        HPWidget w = Find<HPWidget>();
        HPEnerySlider hp = w.GetComponentInChildren<HPEnerySlider>();
        EnerySlider energy = w.GetComponentInChildren<EnerySlider>();
        Assert.Equal("100/200", hp.txt_hp.text);
        Assert.Equal("hp_fill_red", hp.image_hp.spriteName);
        Assert.Equal(0.5f, hp.image_hp.fillAmount, 3);
        Assert.Equal("40.50W", energy.txt_enery.text);
        Assert.Equal("30.00J", energy.txt_cache.text);
        // 30 J, below the recoverable threshold of 40, fills 30 / 40 = 0.75 in red. At 50 J,
        // between 40 and 60, the fill is 50 / 60 and the cache text turns the widget's green.
        Assert.Equal(0.75f, energy.imgSlider.fillAmount, 3);
        Assert.Equal(Color.red, energy.imgSlider.color);

        // 30 of 200 HP sets the bar blinking.
        r.curHP = 30;
        r.cachePower = 50;
        Run(0.3f);
        Assert.InRange(hp.image_hp.alpha, 0.3f, 0.99f);
        Assert.Equal(50f / 60f, energy.imgSlider.fillAmount, 3);
        Assert.Equal(energy.green, energy.txt_cache.color);
        // Before the max HP is known the bar is empty.
        r.fixHP = 0;
        Game.Frame(0.1f);
        Assert.Equal(0f, hp.image_hp.fillAmount);
        // With robot type 5, the HP part of the bottom bar is hidden.
        r.robotType = 5;
        Game.Frame(0.1f);
        Assert.False(w.hpWidght.activeSelf);
    }

    [Fact]
    public void SentrySlotOfTheValidatePanelShowsHpAndGoesGreyWhenOffline()
    {
        // Turns a zeroed byte array, sized to ResultDataInfo's marshalled layout, into a result
        // message. After it is handled, 36 frames run before the test reads the validate panel's
        // red sentry slot.
        ResultDataInfo result = (ResultDataInfo)ProtoManager.BytesToStruct(new byte[Marshal.SizeOf(typeof(ResultDataInfo))], 0, typeof(ResultDataInfo));
        Post(ProtoDef.ResultDataAck, result);
        Run(3.6f);
        d.LoginStatus = 1;
        // Robot 7 (type 4) at 300 of 600 HP gives 0.5 and a white head. A max of 1200 gives 0.25,
        // and a lost connection prints 0 and greys the head.
        RobotUIData r = Bot(7, 4, 300, 600);
        Game.Frame(0.1f);
        GuardInfo g = Find<ValidatePanel>().red_guard;
        Assert.Equal("300", g.hplabel.text);
        Assert.Equal(0.5f, g.hpslider.fillAmount, 3);
        Assert.Equal(Color.white, g.head.color);

        r.fixHP = 1200;
        Game.Frame(0.1f);
        Assert.Equal(0.25f, g.hpslider.fillAmount, 3);
        r.robotStatus.connState = false;
        Game.Frame(0.1f);
        Assert.Equal("0", g.hplabel.text);
        Assert.Equal(Color.gray, g.head.color);
    }

    [Fact]
    public void IdentifierHeaderShowsNumberTypeLevelExperiencePenaltyAndOffline()
    {
        // Team 2 selects the blue id background and icon. Robot 12 at level 2 lights two level
        // sprites and leaves the third empty, and 50 of 200 experience fills 0.25. A warning
        // credit of 2 shows the blinking red warning and 4 the yellow one; going offline shows the
        // offline mark and hides the icon.
        d.ClientTeamID = 2;
        RobotUIData r = d.rdata = Bot(12, 2, 100, 200);
        r.level = 2;
        r.exp = 50;
        r.levelUpExp = 200;
        r.warningCredit = 2;
        Run(0.3f);
        RobotIdentifierWidget w = Find<RobotIdentifierWidget>();
        Assert.Equal("2", w.id.text);
        Assert.Equal("color_blue", w.idBG.spriteName);
        Assert.Equal("英雄", w.type.text);
        Assert.Equal("robot_hero_blue", w.icon.spriteName);
        Assert.Equal(new[] { "robot_level_1", "robot_level_1", "" }, new[] { w.level_1.spriteName, w.level_2.spriteName, w.level_3.spriteName });
        Assert.Equal(0.25f, w.xpslider.fillAmount, 3);
        Assert.Equal("warning_red", w.warning.spriteName);
        Assert.InRange(w.warning.alpha, 0.01f, 0.99f);
        Assert.False(w.offline.gameObject.activeSelf);

        r.warningCredit = 4;
        r.robotStatus.connState = false;
        Game.Frame(0.1f);
        Assert.Equal("warning_yellow", w.warning.spriteName);
        Assert.True(w.offline.gameObject.activeSelf);
        Assert.False(w.icon.gameObject.activeSelf);
    }

    [Fact]
    public void ConnectionLightsFollowTheirLinksAndTheModuleBlinkStopsOffline()
    {
        // Dispose does not reset VideoConfig, so the video version is saved here and written back
        // at the end.
        int version = VideoConfig.Instance.video_version;
        VideoConfig.Instance.video_version = 0;
        d.LoginStatus = 1;
        d.studentLoginStatus = 2;
        d.oldVideoIsPlaying = true;
        RobotUIData r = d.rdata = Bot(3, 1, 100, 200);
        // Sent directly rather than posted, so the port light has the Connected state before the
        // first frame; the Disconnected event at the end sets it back for later tests.
        ThreadPool.MainLoop.SendEvent(new UpdateSerialPortStatusEvent("Connected : COM1"));
        Run(0.2f);
        ConnectStatusWidget c = Find<ConnectStatusWidget>();
        Assert.Equal("模块", c.textModel.text);
        Assert.Equal("connect_status_green", c.imgLoginSig.spriteName);
        Assert.Equal("connect_status_red", c.imgStudentSig.spriteName);
        Assert.Equal(Color.black, c.imgStudentSig.color);
        Assert.Equal("connect_status_green", c.imgPortSig.spriteName);
        Assert.Equal("connect_status_green", c.imgVideoSig.spriteName);
        // Offline from the start: drawn red and blinking.
        Assert.Equal("connect_status_red", c.imgModelSig.spriteName);
        Assert.InRange(c.imgModelSig.alpha, 0.01f, 0.99f);

        // Going offline while blinking freezes the module light, so its alpha is unchanged two
        // frames later. Back online with the module online, it turns green at full alpha.
        r.robotStatus.connState = false;
        Game.Frame(0.1f);
        float alpha = c.imgModelSig.alpha;
        Run(0.2f);
        Assert.Equal(alpha, c.imgModelSig.alpha);
        r.robotStatus.connState = true;
        r.robotStatus.moduleOnline = true;
        Game.Frame(0.1f);
        Assert.Equal("connect_status_green", c.imgModelSig.spriteName);
        Assert.Equal(1f, c.imgModelSig.alpha);
        ThreadPool.MainLoop.SendEvent(new UpdateSerialPortStatusEvent("Disconnected : test"));
        VideoConfig.Instance.video_version = version;
    }

    [Fact]
    public void ModuleWarningAndHeatMaskPlayWhileTheirConditionHolds()
    {
        // Bot leaves moduleOnline unset, so the module-offline warning blinks, and small heat 110
        // over a limit of 100 makes the heat mask blink. With the module online and heat at 50,
        // two frames bring both to alpha 0.
        d.LoginStatus = 1;
        RobotUIData r = d.rdata = Bot(3, 1, 100, 200);
        r.smallFixHeat = 100;
        r.smallCurHeat = 110;
        Run(0.3f);
        WarningWidget w = panel.warningWidget;
        OverHeatMask m = Find<OverHeatMask>();
        Assert.Equal("模块离线", w.textWarning.text);
        Assert.InRange(w.imgWarning.color.a, 0.01f, 0.99f);
        Assert.InRange(m.imgOverHeat.alpha, 0.3f, 0.99f);

        r.robotStatus.moduleOnline = true;
        r.smallCurHeat = 50;
        Run(0.2f);
        Assert.Equal(0f, w.imgWarning.color.a);
        Assert.Equal(0f, m.imgOverHeat.alpha);
    }

    [Fact]
    public void LevelBadgeShowsLevelAndExperienceAndARiseFromANonZeroLevelPlaysTheEffect()
    {
        RobotInfo info = Find<RobotInfo>();
        // Level 1 with 150 of 300 experience shows the text 1 and a 0.5 fill. Going from level 1
        // to level 2 adds a LevelUp clone under the panel; level 0 turns off the text, the slider
        // and the frame.
        d.rdata = d.robotsData[3];
        d.rdata.robotID = 3;
        d.rdata.level = 1;
        d.rdata.exp = 150;
        d.rdata.levelUpExp = 300;
        Run(0.1f);
        Assert.True(info.levelText.text == "1" && info.levelText.enabled && info.OutFrame.enabled);
        Assert.Equal(0.5f, info.ExpSlider.fillAmount);
        Assert.Null(panel.transform.Find("LevelUp(Clone)"));
        d.rdata.level = 2;
        Run(0.1f);
        Assert.NotNull(panel.transform.Find("LevelUp(Clone)"));
        d.rdata.level = 0;
        Run(0.1f);
        Assert.False(info.levelText.enabled || info.ExpSlider.enabled || info.OutFrame.enabled);
    }

    [Fact]
    public void SelfCheckAndStartOverlaysAnimateAndAPauseTakesTheSelfCheckText()
    {
        // Progress 3 with a 3 s preparation countdown shows the self-check widget, whose slider
        // lies between 0.01 and 0.05 after four frames; isPaused swaps its text. Progress 5 fades
        // in the start overlay, and after 50 more frames it is destroyed, which Unity's overloaded
        // == reports as null.
        d.PrepareCountDownTime = 3;
        Post(ProtoDef.CurGameProgressAck, new CurrentProgress { curProgress = 3 });
        Run(0.4f);
        SelfCheckingWidget check = panel.GetComponentInChildren<SelfCheckingWidget>();
        Assert.Equal("自检中", check.textCheckRobot.text);
        Assert.InRange(check.imgSlider.fillAmount, 0.01f, 0.05f);
        d.isPaused = true;
        Run(0.4f);
        Assert.Equal("技术暂停", check.textCheckRobot.text);

        Post(ProtoDef.CurGameProgressAck, new CurrentProgress { curProgress = 5 });
        Run(0.4f);
        FightingWidget start = panel.GetComponentInChildren<FightingWidget>();
        Assert.InRange(start.imgStart.alpha, 0.01f, 0.99f);
        Run(5f);
        Assert.True(start == null);
    }
}
