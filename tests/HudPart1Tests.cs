using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The battle HUD widgets of part 1: each is built as its prefab would give it, fed through
/// ClientDataManager, and read back after engine frames.
/// </summary>
public class HudPart1Tests : IDisposable
{
    readonly ClientDataManager d = ClientDataManager.Instance;

    public HudPart1Tests()
    {
        EngineLoop.Reset();
        Clear();
    }

    public void Dispose()
    {
        EngineLoop.Reset();
        Clear();
    }

    void Clear()
    {
        foreach (RobotUIData r in d.robotsData)
        {
            r.ClearData();
        }
        d.rdata = d.robotsData[0];
        d.LoginStatus = d.studentLoginStatus = d.ClientTeamID = d.tx_connect = 0;
        d.gunType = 0;
        d.oldVideoIsPlaying = d.isPaused = false;
        d.GameProgressStatus = d.GameCountDownTime = d.PrepareCountDownTime = 0;
        d.ScoreRed = d.ScoreBlue = d.currentRound = d.totalRound = 0;
        Array.Clear(d.records, 0, d.records.Length);
        d.sundryInfo = new SundryInfo();
        d.teamInfos[0].college_name = d.teamInfos[1].college_name = null;
    }

    // A connected, joined, living robot of that type and HP.
    RobotUIData Bot(int id, byte type, int cur, int fix)
    {
        RobotUIData r = d.robotsData[id];
        r.robotType = type;
        r.curHP = cur;
        r.fixHP = fix;
        r.robotStatus.connState = r.robotStatus.joinState = r.robotStatus.survivalState = true;
        return r;
    }

    static void Run(int frames = 1, float dt = 0.1f)
    {
        for (int i = 0; i < frames; i++)
        {
            EngineLoop.RunFrame(dt);
        }
    }

    // The widget on its own object under parent, with its inspector fields set as a prefab would.
    static T Make<T>(Transform parent = null) where T : Component
    {
        GameObject go = new GameObject(typeof(T).Name);
        go.transform.SetParent(parent, false);
        return Fill(go.AddComponent<T>());
    }

    static GameObject Prefab<T>() where T : Component
    {
        GameObject p = EngineLoop.CreatePrefab(typeof(T).Name);
        Fill(p.AddComponent<T>());
        return p;
    }

    // Every unset public reference: a component on a child named after the field, a prefab, a sprite.
    static T Fill<T>(T c) where T : Component
    {
        foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            if (!ReferenceEquals(f.GetValue(c), null))
            {
                continue;
            }
            if (typeof(Component).IsAssignableFrom(f.FieldType))
            {
                GameObject child = new GameObject(f.Name);
                child.transform.SetParent(c.transform, false);
                f.SetValue(c, f.FieldType == typeof(Transform) ? child.transform : child.AddComponent(f.FieldType));
            }
            else if (f.FieldType == typeof(GameObject))
            {
                f.SetValue(c, EngineLoop.CreatePrefab(f.Name));
            }
            else if (f.FieldType == typeof(Sprite))
            {
                f.SetValue(c, new Sprite { name = f.Name });
            }
        }
        return c;
    }

    static List<string> Sprites(Transform t)
    {
        List<string> list = new List<string>();
        foreach (Transform c in t)
        {
            list.Add(c.GetComponent<UISprite>().spriteName);
        }
        return list;
    }

    [Fact]
    public void TopBarPortraitsShowHpTypeLevelBanReviveAndBlinkAgainAfterADeath()
    {
        d.LoginStatus = 1;
        RobotUIData hero = Bot(5, 2, 30, 200);
        hero.level = 2;
        RobotUIData banned = Bot(11, 1, 0, 100);
        banned.robotStatus.survivalState = false;
        banned.robotStatus.deathSubState = ProtoDef.RobotDeathSubState.RDS_FOULING;
        Bot(13, 1, 0, 100).robotStatus.deathSubState = ProtoDef.RobotDeathSubState.RDS_DEAD;
        d.robotsData[13].remaindReviveTime = 2.1f;
        RobotUIData low = Bot(12, 3, 30, 200);
        TopWidget top = Make<TopWidget>();
        top.prefab_redInfo = Prefab<RedHeadShootInfo>();
        top.prefab_blueInfo = Prefab<BlueHeadShootInfo>();
        top.grid_red.gameObject.AddComponent<UIGrid>();
        top.grid_blue.gameObject.AddComponent<UIGrid>();
        HeadShootInfo old = Make<HeadShootInfo>();
        old.SetSlotBaseInfo(12);
        Run(3);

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
        Assert.Equal(Color.gray, ban.robotBG.color);
        BlueHeadShootInfo revive = top.arr_blue[2].GetComponent<BlueHeadShootInfo>();
        Assert.True(revive.robotRebornTime.gameObject.activeSelf);
        Assert.Equal("3", revive.robotRebornTime.text);
        Assert.Same(old.blueAtlas, old.robotHead.atlas);
        Assert.Equal("Blue_sapper_head", old.robotHead.spriteName);

        // A new max alone redraws the fill.
        hero.fixHP = 300;
        // After a death the low-HP blink comes back with the next low HP.
        low.curHP = 0;
        Run();
        Assert.Equal(0.1f, red.robotHP.fillAmount, 3);
        BlueHeadShootInfo blink = top.arr_blue[1].GetComponent<BlueHeadShootInfo>();
        Assert.Equal(0f, blink.robotHPLow.alpha);
        Assert.Equal("Gray_sapper_head", old.robotHead.spriteName);
        low.curHP = 30;
        Run(3);
        Assert.InRange(blink.robotHPLow.alpha, 0.3f, 0.99f);
        Assert.InRange(old.robotHPLow.alpha, 0.3f, 0.99f);
    }

    [Fact]
    public void BasePanelShowsHpShieldAerialSentryEmblemAndWarnsOfAttacksOncePerTenSeconds()
    {
        d.ClientTeamID = 1;
        RobotUIData b = Bot(8, 6, 1000, 5000);
        d.teamInfos[0].college_name = "college_x";
        d.sundryInfo = new SundryInfo
        {
            redHasShield = true, redShield = 25, redHasAirplane = true, redAirplaneAlive = true, redAirplanePowerOn = true,
            redAirplaneShootime = 15, fixAirplaneShootime = 30, redAirplaneBullets = 100, curRedDefenceTime = 12,
        };
        MessageWidget msg = Make<MessageWidget>();
        msg.prefabMessageItem.AddComponent<UILabel>();
        msg.prefabMessageItem.AddComponent<UISprite>();
        HorizontalHPSlider p = Make<HorizontalHPSlider>();
        p.teamID = 1;
        p.collegeIcon.atlas = p.collegeIcon.gameObject.AddComponent<UIAtlas>();
        p.collegeIcon.atlas.spriteList.Add(new UISpriteData { name = "college_x" });
        Func<int> attacks = () => msg.GetComponentsInChildren<UILabel>().Count(l => l.text == "我方基地正在被攻击");
        Run(3);
        Assert.Equal("1000", p.baseValue.text);
        Assert.Equal(0.2f, p.baseSlider.fillAmount, 3);
        Assert.InRange(p.baseSlider.alpha, 0.5f, 0.99f);
        Assert.True(p.Shield.activeSelf);
        Assert.Equal(0.5f, p.shieldSlide.fillAmount, 3);
        Assert.Equal("base_hp_shield_red", p.shielEffect.spriteName);
        Assert.Equal(Color.green, p.airplane.color);
        Assert.Equal(0.5f, p.airplaneEnergy.fillAmount, 3);
        Assert.Equal("100", p.airplaneBullets.text);
        Assert.True(p.guard.activeSelf && p.guardTime.activeSelf && !p.guardInfo.activeSelf);
        Assert.Equal("12s", p.guardTimeLabel.text);
        Assert.Equal("college_x", p.collegeIcon.spriteName);

        b.curHP = 900;
        Run();
        b.curHP = 800;
        Run();
        Assert.Equal(1, attacks());
        Run(100);
        b.curHP = 3000;
        d.sundryInfo.redAirplaneAlive = false;
        d.sundryInfo.redHasGuard = true;
        Run();
        b.curHP = 2900;
        Run();
        Assert.Equal(2, attacks());
        Assert.Equal(1f, p.baseSlider.alpha);
        Assert.Equal(Color.gray, p.airplane.color);
        Assert.True(p.guardInfo.activeSelf && !p.guardTime.activeSelf);
    }

    [Fact]
    public void BaseDefenceCountsALivingSentryOrTheNoSentryBuff()
    {
        if (BuffConfig.GetBuffItem(1) == null)
        {
            BuffConfig.LoadConfig(Path.Combine(Application.streamingAssetsPath, "Config/BuffConfig.csv"));
        }
        Bot(8, 6, 5000, 5000);
        Bot(18, 6, 5000, 5000);
        Bot(7, 4, 600, 600);
        d.robotsData[18].buffSlots[0].buffId = 17;
        GuardDefence g = Make<GuardDefence>();
        bool[] defended = (bool[])typeof(GuardDefence).GetField("bDefenceBuff", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(g);
        Run();
        Assert.Equal(new[] { true, true }, defended);
        d.robotsData[7].robotStatus.survivalState = false;
        d.robotsData[18].buffSlots[0].buffId = 0;
        Run();
        Assert.Equal(new[] { false, false }, defended);
    }

    [Fact]
    public void TeammatePortraitTakesItsSpritesByTypeAndSideAndFillsByHp()
    {
        TeamatesHP team = Make<TeamatesHP>();
        TeamateHeadHP mate = Make<TeamateHeadHP>(team.transform);
        mate.robotid = 2;
        RobotUIData r = Bot(2, 2, 150, 200);
        Run();
        Assert.Same(team.spHeroRedAlive, mate.hpslider.sprite);
        Assert.Same(team.spHeroDead, mate.imgDead.sprite);
        Assert.Equal(0.75f, mate.hpslider.fillAmount, 3);
        Assert.Equal(new Color(0xFD / 255f, 0x49 / 255f, 0x3F / 255f), mate.textID.color);

        r.fixHP = 300;
        Run();
        Assert.Equal(0.5f, mate.hpslider.fillAmount, 3);
        r.curHP = 0;
        Run();
        Assert.Equal(Color.gray, mate.textID.color);
    }

    [Fact]
    public void OwnHpBarTintsGreenYellowRedAndHidesForAerialRobots()
    {
        RobotUIData r = d.rdata = Bot(3, 2, 100, 200);
        HPSlider bar = Make<HPSlider>();
        bar.colorGreen = Color.green;
        bar.colorYellow = Color.yellow;
        bar.colorRed = Color.red;
        HPEnerySlider en = Make<HPEnerySlider>();
        HPWidget w = Make<HPWidget>();
        Run();
        Assert.Equal("100", bar.textNowHP.text);
        Assert.Equal("    /200", bar.textMaxHP.text);
        Assert.Equal(0.5f, bar.imgNowHP.fillAmount, 3);
        Assert.Equal(Color.green, bar.imgNowHP.color);
        Assert.Equal("100/200", en.txt_hp.text);
        Assert.Equal("hp_fill_red", en.image_hp.spriteName);
        Assert.True(w.hpWidght.activeSelf);

        r.fixHP = 400;
        Run();
        Assert.Equal(0.25f, bar.imgNowHP.fillAmount, 3);
        Assert.Equal(Color.yellow, bar.textNowHP.color);
        r.curHP = 80;
        Run(3);
        Assert.Equal(Color.red, bar.imgNowHP.color);
        Assert.InRange(en.image_hp.alpha, 0.3f, 0.99f);
        r.robotType = 5;
        Run();
        Assert.False(w.hpWidght.activeSelf);
    }

    [Fact]
    public void ChassisEnergyShowsPowerAndBufferAgainstItsThresholds()
    {
        RobotUIData r = d.rdata = Bot(3, 1, 100, 200);
        r.curPower = 40.5f;
        r.cachePower = 30;
        r.fixCachePowerRecoverableThreshold = 40;
        r.fixCachePowerUnrecoverableThreshold = 60;
        EnerySlider s = Make<EnerySlider>();
        s.red = Color.red;
        EnergyWidget e = Make<EnergyWidget>();
        Run();
        Assert.Equal("40.50W", s.txt_enery.text);
        Assert.Equal("30.00J", s.txt_cache.text);
        Assert.Equal(0.75f, s.imgSlider.fillAmount, 3);
        Assert.Equal(Color.red, s.imgSlider.color);
        Assert.Equal(0.5f, e.imgslider.fillAmount, 3);

        r.cachePower = 50;
        Run();
        Assert.Equal(50f / 60f, s.imgSlider.fillAmount, 3);
        Assert.Equal(s.green, s.txt_cache.color);
        r.robotType = 3;
        Run();
        Assert.Equal(1f, s.imgSlider.fillAmount);
        Assert.Equal(Color.white, s.imgSlider.color);
    }

    [Fact]
    public void GaugeScalesItsValueToTheLimitAndItsCellsSnapUpAndDrainDown()
    {
        RobotUIData r = d.rdata = Bot(3, 1, 100, 200);
        r.smallFixHeat = 100;
        r.smallCurHeat = 90;
        r.smallFixSpeed = 30;
        r.smallSpeed = 31;
        ProgressWidget p = Make<ProgressWidget>();
        p.widgetType = 2;
        p.colorWhite = Color.white;
        p.colorYellow = Color.yellow;
        p.colorRed = Color.red;
        for (int i = 0; i < 10; i++)
        {
            new GameObject("cell").AddComponent<Image>().transform.SetParent(p.slider.transform, false);
        }
        SpeedDisplay speed = Make<SpeedDisplay>();
        Func<int> lit = () =>
        {
            int n = 0;
            foreach (Transform t in p.slider.transform)
            {
                n += t.GetComponent<Image>().color.a == 1f ? 1 : 0;
            }
            return n;
        };
        Run(3);
        Assert.Equal("90.0", p.textValue.text);
        Assert.Equal(Color.yellow, p.textLabel.color);
        Assert.Equal(7, lit());
        Assert.Equal("31.00m/s", speed.textSpeed.text);
        Assert.Equal(Color.red, speed.textSpeed.color);
        Assert.Equal("射速", speed.textUnit.text);

        r.smallCurHeat = 110;
        Run();
        Assert.Equal(8, lit());
        Assert.Equal(Color.red, p.textValue.color);
        r.smallCurHeat = 0;
        Run();
        Assert.Equal(7, lit());
        d.gunType = 1;
        r.bigCurHeat = 50;
        r.bigFixHeat = 100;
        r.robotStatus.connState = false;
        Run();
        Assert.Equal("50.0", p.textValue.text);
        Assert.Null(speed.textSpeed.text);
    }

    [Fact]
    public void SentrySlotShowsHpAndGoesGreyWhenOffline()
    {
        d.LoginStatus = 1;
        RobotUIData r = Bot(7, 4, 300, 600);
        GuardInfo g = Make<GuardInfo>();
        g.SetSlotBaseInfo(7);
        Run();
        Assert.Equal("300", g.hplabel.text);
        Assert.Equal(0.5f, g.hpslider.fillAmount, 3);
        Assert.Equal(Color.white, g.head.color);

        r.fixHP = 1200;
        Run();
        Assert.Equal(0.25f, g.hpslider.fillAmount, 3);
        r.robotStatus.connState = false;
        Run();
        Assert.Equal("0", g.hplabel.text);
        Assert.Equal(0f, g.hpslider.fillAmount);
        Assert.Equal(Color.gray, g.head.color);
    }

    [Fact]
    public void IdentifierHeaderShowsNumberTypeLevelExperiencePenaltyAndOffline()
    {
        d.ClientTeamID = 2;
        RobotUIData r = d.rdata = Bot(12, 2, 100, 200);
        r.level = 2;
        r.exp = 50;
        r.levelUpExp = 200;
        r.warningCredit = 2;
        RobotIdentifierWidget w = Make<RobotIdentifierWidget>();
        Run(3);
        Assert.Equal("2", w.id.text);
        Assert.Equal("color_blue", w.idBG.spriteName);
        Assert.Equal("英雄", w.type.text);
        Assert.Equal("robot_hero_blue", w.icon.spriteName);
        Assert.Equal(new[] { "robot_level_1", "robot_level_1", "" }, new[] { w.level_1.spriteName, w.level_2.spriteName, w.level_3.spriteName });
        Assert.Equal(0.25f, w.xpslider.fillAmount, 3);
        Assert.Equal("robot_xp", w.xp.spriteName);
        Assert.Equal("warning_red", w.warning.spriteName);
        Assert.InRange(w.warning.alpha, 0.01f, 0.99f);
        Assert.False(w.offline.gameObject.activeSelf);

        r.warningCredit = 4;
        r.robotStatus.connState = false;
        Run();
        Assert.Equal("warning_yellow", w.warning.spriteName);
        Assert.True(w.offline.gameObject.activeSelf);
        Assert.False(w.icon.gameObject.activeSelf);
    }

    [Fact]
    public void ConnectionLightsFollowTheirLinksAndTheModuleBlinkStopsOffline()
    {
        int version = VideoConfig.Instance.video_version;
        VideoConfig.Instance.video_version = 0;
        d.LoginStatus = 1;
        d.studentLoginStatus = 2;
        d.oldVideoIsPlaying = true;
        RobotUIData r = d.rdata = Bot(3, 1, 100, 200);
        ConnectStatusWidget c = Make<ConnectStatusWidget>();
        c.strModel = "模块";
        Run();
        ThreadPool.MainLoop.SendEvent(new UpdateSerialPortStatusEvent("Connected : COM1"));
        Run(2);
        Assert.Equal("模块", c.textModel.text);
        Assert.Equal("connect_status_green", c.imgLoginSig.spriteName);
        Assert.Equal("connect_status_red", c.imgStudentSig.spriteName);
        Assert.Equal(Color.black, c.imgStudentSig.color);
        Assert.Equal("connect_status_green", c.imgPortSig.spriteName);
        Assert.Equal("connect_status_green", c.imgVideoSig.spriteName);
        // Offline from the start: drawn red and blinking.
        Assert.Equal("connect_status_red", c.imgModelSig.spriteName);
        Assert.InRange(c.imgModelSig.alpha, 0.01f, 0.99f);

        r.robotStatus.connState = false;
        Run();
        float alpha = c.imgModelSig.alpha;
        Run(2);
        Assert.Equal(alpha, c.imgModelSig.alpha);
        r.robotStatus.connState = true;
        Run(2);
        Assert.NotEqual(alpha, c.imgModelSig.alpha);
        r.robotStatus.moduleOnline = true;
        Run();
        Assert.Equal("connect_status_green", c.imgModelSig.spriteName);
        Assert.Equal(1f, c.imgModelSig.alpha);
        ThreadPool.MainLoop.SendEvent(new UpdateSerialPortStatusEvent("Disconnected : test"));
        VideoConfig.Instance.video_version = version;
    }

    [Fact]
    public void WarningsAlarmAndHintsPlayWhileTheirConditionHolds()
    {
        d.LoginStatus = 1;
        d.GameProgressStatus = 5;
        RobotUIData r = d.rdata = Bot(3, 1, 10, 100);
        r.smallFixHeat = 100;
        r.smallCurHeat = 110;
        WarningWidget w = Make<WarningWidget>();
        LowBloodAlarm a = Make<LowBloodAlarm>();
        a.LowBloodAlarmPre.AddComponent<Image>();
        OverHeatMask m = Make<OverHeatMask>();
        OverHeatHint h = Make<OverHeatHint>();
        OverLimitHint o = Make<OverLimitHint>();
        o.overLimitHint.AddComponent<Image>();
        new GameObject("text").AddComponent<Text>().transform.SetParent(o.overLimitHint.transform, false);
        Run();
        o.Play("超功率");
        Run(3);
        Image mask = a.transform.GetChild(0).GetComponent<Image>();
        Assert.Equal("模块离线", w.textWarning.text);
        Assert.InRange(w.imgWarning.color.a, 0.01f, 0.99f);
        Assert.InRange(mask.color.a, 0.3f, 0.99f);
        Assert.InRange(m.imgOverHeat.alpha, 0.3f, 0.99f);
        Assert.Equal("热量超限", h.textOverheat.text);
        Text hint = o.transform.GetChild(0).GetComponentInChildren<Text>();
        Assert.Equal("超功率", hint.text);
        Assert.InRange(hint.color.a, 0.01f, 0.99f);

        r.robotStatus.moduleOnline = true;
        r.curHP = 50;
        r.smallCurHeat = 50;
        Run(2);
        Assert.Equal(0f, w.imgWarning.color.a);
        Assert.Equal(0f, mask.color.a);
        Assert.Equal(0f, m.imgOverHeat.alpha);
    }

    [Fact]
    public void ClocksAndPhaseWidgetsShowTheirCountdowns()
    {
        d.GameProgressStatus = 5;
        d.GameCountDownTime = 125;
        d.PrepareCountDownTime = 3;
        GameTimeWidget game = Make<GameTimeWidget>();
        FightTimeWidget fight = Make<FightTimeWidget>();
        PreparingWidget prep = Make<PreparingWidget>();
        FreezeWidget freeze = Make<FreezeWidget>();
        SelfCheckingWidget check = Make<SelfCheckingWidget>();
        FightingWidget start = Make<FightingWidget>();
        Run(4);
        Assert.Equal("2:05", game.time.text);
        Assert.Equal("2:05", fight.textTime.text);
        Assert.Equal("0:03", prep.textTime.text);
        Assert.Equal("三分钟准备", prep.currentState.text);
        Assert.Equal("Time_Freeze3", freeze.imgCountDown.spriteName);
        Assert.Equal("自检中", check.textCheckRobot.text);
        Assert.InRange(check.imgSlider.fillAmount, 0.01f, 0.05f);
        Assert.InRange(start.imgStart.alpha, 0.01f, 0.99f);

        d.GameProgressStatus = 4;
        d.isPaused = true;
        Run(50);
        Assert.Equal("0:00", game.time.text);
        Assert.Equal("2:05", fight.textTime.text);
        Assert.Equal("技术暂停", prep.currentState.text);
        Assert.Equal("技术暂停", check.textCheckRobot.text);
        Assert.True(start == null);
        typeof(SelfCheckingWidget).GetMethod("LoadHintTextConfig", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(check, null);
        List<string> hints = (List<string>)typeof(SelfCheckingWidget).GetField("m_hintList", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(check);
        Assert.NotEmpty(hints);
    }

    [Fact]
    public void RoundsShowScoresAndMarkersAndResetOnReadyUntilDestroyed()
    {
        d.GameProgressStatus = ProtoDef.GameProgress.GAME_READY;
        DisplayRound round = Make<DisplayRound>();
        round.prefab_rounditem.AddComponent<UISprite>();
        round.roundArray.gameObject.AddComponent<UIGrid>();
        Run();
        Assert.Equal(new[] { "win_empty2", "", "" }, Sprites(round.roundArray));

        d.GameProgressStatus = 5;
        d.ScoreRed = 2;
        d.ScoreBlue = 1;
        d.currentRound = d.totalRound = 3;
        d.records[0] = 1;
        d.records[1] = 2;
        Run();
        Assert.Equal(new[] { "win_red", "win_blue", "win_empty" }, Sprites(round.roundArray));
        Assert.Equal("3rd", round.curRoundText.text);
        Assert.Equal("2", round.redScoreText.text);
        Assert.Equal("1", round.blueScoreText.text);

        Action ready = () => ThreadPool.MainLoop.SendEvent(new RecvProtoEvent(ProtoDef.CurGameProgressAck) { proto = new CurrentProgress { curProgress = ProtoDef.GameProgress.GAME_READY } });
        d.GameProgressStatus = ProtoDef.GameProgress.GAME_READY;
        ready();
        Run();
        Assert.Equal(new[] { "win_empty2", "", "" }, Sprites(round.roundArray));
        Assert.Equal("1st", round.curRoundText.text);
        Assert.Equal("0", round.redScoreText.text);
        UnityEngine.Object.Destroy(round.gameObject);
        Run();
        // Once destroyed it leaves the handlers registered after it to run.
        round.curRoundText.text = "gone";
        bool later = false;
        Action<RecvProtoEvent> after = ev => later = true;
        ThreadPool.MainLoop.AddEvent(ProtoDef.CurGameProgressAck, after);
        ready();
        ThreadPool.MainLoop.RemoveEvent(ProtoDef.CurGameProgressAck, after);
        Assert.True(later);
        Assert.Equal("gone", round.curRoundText.text);
    }

    [Fact]
    public void CollegeIconsAreFoundByNameAndReviveProgressFillsWithTime()
    {
        SchoolIconCenter icons = Make<SchoolIconCenter>();
        UIAtlas a = new GameObject("college_a").AddComponent<UIAtlas>();
        UIAtlas b = new GameObject("college_b").AddComponent<UIAtlas>();
        icons.iconArr = new[] { a, b };
        RobotRelivingWidget revive = Make<RobotRelivingWidget>();
        Run();
        System.Threading.Thread.Sleep(200);
        Run();
        Assert.Same(b, SchoolIconCenter.GetAtlas("college_b"));
        Assert.Null(SchoolIconCenter.GetAtlas("college_c"));
        Assert.Same(a, SchoolIconCenter.GetAtlas(0));
        Assert.InRange(revive.Slider.fillAmount, 0.02f, 0.5f);
    }
}
