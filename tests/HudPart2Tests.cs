using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The second group of HUD widgets, each built as its prefab would be and fed as the program feeds
/// it: buffs, banners, message feed, popups, minimap, supply station, ammo and sight.
/// </summary>
public class HudPart2Tests : IDisposable
{
    static readonly ClientDataManager Data = ClientDataManager.Instance;

    public HudPart2Tests()
    {
        Game.Start();
        EngineLoop.Reset();
    }

    public void Dispose()
    {
        foreach (RobotUIData r in Data.robotsData)
        {
            r.ClearData();
        }
        Data.rdata = Data.robotsData[0];
        Data.ClientTeamID = 0;
        Data.LoginStatus = 0;
        Data.gunType = 0;
        Data.setGunSight = false;
        Array.Clear(Data.attackRuneStatus);
        Array.Clear(Data.supplyStatus);
        GameManager.Instance.bReadUserInput = true;
        EngineLoop.Reset();
    }

    internal static T Add<T>(string name, Transform parent = null) where T : Component
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent, false);
        return go.AddComponent<T>();
    }

    internal static void Run(float seconds, float dt = 0.1f)
    {
        for (int i = 0; i < Math.Round(seconds / dt); i++)
        {
            Game.Frame(dt);
        }
    }

    internal static void Post(int id, object proto)
    {
        ThreadPool.MainLoop.PostEvent(new RecvProtoEvent(id) { proto = proto });
    }

    static UISprite Find(GameObject go, string child)
    {
        return go.transform.Find(child).GetComponent<UISprite>();
    }

    static void LoadBuffTable()
    {
        if (BuffConfig.GetBuffItem(1) == null)
        {
            BuffConfig.LoadConfig(Path.Combine(Application.streamingAssetsPath, "Config/BuffConfig.csv"));
        }
    }

    [Fact]
    public void BuffTableLoadsFromGb2312File()
    {
        LoadBuffTable();
        BuffConfigItem heal = BuffConfig.GetBuffItem(1);
        Assert.Equal("补血点回血符", heal.buffKey);
        Assert.Equal("buff_heal", heal.imgSource);
        Assert.Equal(new[] { 255, 100, 142 }, new[] { heal.color.r, heal.color.g, heal.color.b });
        Assert.Equal(1f, heal.color.a);
        Assert.True(heal.bShow);
        Assert.Equal(10, heal.remainTime);
        BuffConfigItem guard = Enumerable.Range(1, 255).Select(BuffConfig.GetBuffItem).Single(b => b?.buffKey == "无哨兵基地减伤符");
        Assert.False(guard.bShow);
        // Every key the icon frames are chosen by is in the table.
        Assert.All(BuffFactory.m_borderSpriteDic.Keys, k => Assert.Contains(Enumerable.Range(1, 255).Select(BuffConfig.GetBuffItem), b => b?.buffKey == k));
        Assert.Null(BuffConfig.GetBuffItem(200));
    }

    static GameObject BuffPrefab(string name, bool timed)
    {
        GameObject p = EngineLoop.CreatePrefab(name);
        UISprite border = Add<UISprite>("BorderImg", p.transform);
        Add<UISprite>("BuffImg", p.transform);
        Add<UISprite>("InnerImg", p.transform);
        if (timed)
        {
            BuffShowWithCD cd = p.AddComponent<BuffShowWithCD>();
            cd.BorderImage = border;
            cd.TxtCD = Add<UILabel>("CDText", p.transform);
        }
        else
        {
            p.AddComponent<BuffShowWithSpine>().BorderImage = border;
        }
        Resources.Register("Prefabs/UI/Buff/" + name, p);
        return p;
    }

    [Fact]
    public void BuffBarShowsSlotsAndBulletFlash()
    {
        LoadBuffTable();
        BuffPrefab("BuffWithCD", true);
        BuffPrefab("BuffWithSpine", false);
        BuffWidget w = Add<BuffWidget>("BuffWidget");
        w.grid = Add<UIGrid>("Grid", w.transform);
        w.girdTransform = w.grid.transform;
        Data.rdata.buffSlots[0] = new BuffItem { buffId = 1, cdTime = 7.5f };
        Data.rdata.buffSlots[1] = new BuffItem { buffId = 9 };
        Data.rdata.buffSlots[2] = new BuffItem { buffId = 17, cdTime = 3 };
        Run(0.2f);

        Transform grid = w.girdTransform;
        Assert.Equal(2, grid.childCount);
        GameObject timed = grid.GetChild(0).gameObject;
        Assert.Equal("buff_heal", Find(timed, "BuffImg").spriteName);
        Assert.Equal("buff_frame_gray", Find(timed, "InnerImg").spriteName);
        Assert.Equal("buff_frame_pink", Find(timed, "BorderImg").spriteName);
        Assert.Equal(0.75f, Find(timed, "BorderImg").fillAmount);
        UILabel cd = timed.transform.Find("CDText").GetComponent<UILabel>();
        Assert.Equal("7", cd.text);
        Assert.Equal(new Color(1f, 100 / 255f, 142 / 255f, 1f), cd.color);
        GameObject spin = grid.GetChild(1).gameObject;
        Assert.Equal("buff_invincible", Find(spin, "BuffImg").spriteName);
        Assert.Equal(grid.GetChild(0).localPosition.x + w.grid.cellWidth, spin.transform.localPosition.x);
        Run(0.5f);
        Assert.Equal(Vector3.one, spin.transform.localScale);
        Assert.NotEqual(0f, Find(spin, "BorderImg").transform.eulerAngles.z);

        Data.rdata.buffSlots[0] = new BuffItem { buffId = 1, cdTime = 2 };
        Data.rdata.buffSlots[1] = new BuffItem();
        Run(0.2f);
        Assert.Equal("2", cd.text);
        Assert.Equal(1, grid.childCount);

        // A bullet supply flashes the bullet icon for 2.5 s after the last notify.
        Post(ProtoDef.AddBulletNotify, new AddBulletNotify());
        Game.Frame(0.1f);
        Post(ProtoDef.AddBulletNotify, new AddBulletNotify());
        Run(1f);
        GameObject bullet = grid.GetChild(1).gameObject;
        Assert.Equal(2, grid.childCount);
        Assert.Equal("buff_bullet", Find(bullet, "BuffImg").spriteName);
        Assert.False(Find(bullet, "InnerImg").enabled);
        Assert.Equal("buff_frame_blue", Find(bullet, "BorderImg").spriteName);
        Run(1.6f);
        Assert.Equal(1, grid.childCount);

        w.ClearAll();
        Game.Frame(0f);
        Assert.Equal(0, grid.childCount);
    }

    [Fact]
    public void BannersShowOneAtATime()
    {
        GameObject robot = EngineLoop.CreatePrefab("death_robot");
        Death_Robot dr = robot.AddComponent<Death_Robot>();
        dr.showTime = 1;
        dr.icon = Add<UISprite>("Icon", robot.transform);
        dr.textDetail = Add<UILabel>("Text", robot.transform);
        GameObject robots = EngineLoop.CreatePrefab("death_normal");
        Death_Robots drs = robots.AddComponent<Death_Robots>();
        drs.showTime = 1;
        drs.deathIcon = Add<UISprite>("Death", robots.transform);
        drs.killerIcon = Add<UISprite>("Killer", robots.transform);
        drs.textDetail = Add<UILabel>("Text", robots.transform);
        GameObject tip = EngineLoop.CreatePrefab("message_tip");
        MessageTipInfo ti = tip.AddComponent<MessageTipInfo>();
        ti.showTime = 1;
        ti.messageData = Add<UILabel>("Text", tip.transform);
        DeathWidget w = Add<DeathWidget>("DeathWidget");
        w.death_robot = robot;
        w.death_normal = robots;
        w.death_first = robots;
        w.message_tip = tip;
        Data.ClientTeamID = 1;
        Game.Frame(0.1f);

        Post(ProtoDef.RobotDeathNotify, new RobotDeathNotify { robotid_death = 3, deathReason = 12 });
        Post(ProtoDef.RobotDeathNotify, new RobotDeathNotify { robotid_death = 3, deathReason = 12 });
        Post(ProtoDef.RobotDeathNotify, new RobotDeathNotify { robotid_death = 8, robotid_killer = 12 });
        Post(ProtoDef.RobotDeathNotify, new RobotDeathNotify { robotid_death = 13, robotid_killer = 2, bFirstBlood = true });
        Post(ProtoDef.RobotDeathNotify, new RobotDeathNotify { robotid_death = 14, robotid_killer = 5 });
        Post(ProtoDef.BaseDefenceNotify, new BaseDefenceNotify { baseid = 8 });
        Post(ProtoDef.RuneNotify, new RuneNotify { runeId = 23, state = 3 });
        Post(ProtoDef.RuneNotify, new RuneNotify { runeId = 22, state = 6 });
        byte[] msg = new byte[128];
        System.Text.Encoding.UTF8.GetBytes("Base under attack").CopyTo(msg, 0);
        Post(ProtoDef.ShowMessage, new ShowMessage { type = 0, msg = msg });
        Post(ProtoDef.ShowMessage, new ShowMessage { type = 1, msg = msg });

        GameObject last = null;
        string Next()
        {
            for (int i = 0; i < 30 && (w.transform.childCount == 0 || w.transform.GetChild(0).gameObject == last); i++)
            {
                Game.Frame(0.1f);
                Assert.True(w.transform.childCount <= 1);
            }
            last = w.transform.GetChild(0).gameObject;
            return string.Join(" ", last.GetComponentsInChildren<UIWidget>().Select(x => x is UILabel l ? l.text : ((UISprite)x).spriteName));
        }
        Assert.Equal("kill_red3 判罚死亡", Next());
        Assert.Equal("kill_blue3 kill_red2 我方获得第一滴血", Next());
        // Progress 5 lets a judged death of the same robot show once more.
        Post(ProtoDef.CurGameProgressAck, new CurrentProgress { curProgress = 5 });
        Post(ProtoDef.RobotDeathNotify, new RobotDeathNotify { robotid_death = 3, deathReason = 12 });
        Assert.Equal("kill_blue4 kill_red5 ", Next());
        Assert.Equal("我方虚拟护盾解除", Next());
        Assert.Equal("敌方激活大能量机关", Next());
        Assert.Equal("激活小能量机关", Next());
        Assert.Equal("Base under attack", Next());
        Assert.Equal("kill_red3 判罚死亡", Next());
        Run(1.2f);
        Assert.Equal(0, w.transform.childCount);
    }

    [Fact]
    public void MessageFeedKeepsFiveNewest()
    {
        MessageWidget w = Add<MessageWidget>("MessageWidget");
        w.grid = w.gameObject.AddComponent<UIGrid>();
        w.colorYellow = Color.yellow;
        w.colorRed = Color.red;
        w.colorGreen = Color.green;
        w.prefabMessageItem = EngineLoop.CreatePrefab("Item");
        w.prefabMessageItem.AddComponent<UISprite>();
        Add<UILabel>("Text", w.prefabMessageItem.transform);
        Game.Frame(0.1f);

        for (int i = 0; i < 6; i++)
        {
            MessageWidget.Show("m" + i, i % 3);
        }
        MessageWidget.Show(" ", MessageColor.Red);
        MessageWidget.Show("last", MessageColor.Green, false);
        Game.Frame(0.1f);

        UILabel[] labels = w.GetComponentsInChildren<UILabel>();
        Assert.Equal(new[] { "m2", "m3", "m4", "m5", "last" }, labels.Select(l => l.text));
        Assert.Equal(new[] { Color.green, Color.yellow, Color.red, Color.green, Color.green }, labels.Select(l => l.color));
        UISprite[] bgs = w.GetComponentsInChildren<UISprite>(true);
        Assert.True(bgs[0].enabled);
        Assert.False(bgs[4].enabled);
        Assert.NotEqual(labels[0].transform.parent.localPosition, labels[4].transform.parent.localPosition);
    }

    [Fact]
    public void MiddlePopupsFadeAndGo()
    {
        Sprite small = new Sprite(), recover = new Sprite(), friend = new Sprite();
        GameObject item = EngineLoop.CreatePrefab("Item");
        item.AddComponent<Image>();
        MiddlePopupItem mi = item.AddComponent<MiddlePopupItem>();
        mi.spSmallAttackRune = small;
        mi.spBonusRecover = recover;
        GameObject first = EngineLoop.CreatePrefab("FirstBlood");
        MiddlePopupFirstBlood fb = first.AddComponent<MiddlePopupFirstBlood>();
        fb.imgFrame = Add<Image>("Frame", first.transform);
        fb.textMain = Add<Text>("Main", first.transform);
        fb.textDetail = Add<Text>("Detail", first.transform);
        fb.colorFriendMainText = new Color(0, 1, 0, 1);
        fb.colorFriendDetailText = new Color(0, 0, 1, 1);
        fb.spFirstBloodFriend = friend;
        GameObject warn = EngineLoop.CreatePrefab("Warning");
        MiddlePopupWarning mw = warn.AddComponent<MiddlePopupWarning>();
        mw.imgFrame = Add<Image>("Frame", warn.transform);
        mw.textMaintex = Add<Text>("Main", warn.transform);
        mw.textSub = Add<Text>("Sub", warn.transform);
        MiddlePopupWidget w = Add<MiddlePopupWidget>("Popups");
        w.prefPopupItem = item;
        w.prefPopupFirstBlood = first;
        w.prefPopupWarning = warn;
        Data.ClientTeamID = 1;
        Data.attackRuneStatus[0].status = 3;
        Data.attackRuneStatus[1].status = 7;
        Game.Frame(0.1f);

        Image rune = w.transform.GetChild(1).GetComponent<Image>();
        Assert.Same(small, rune.sprite);
        w.ShowFirstBlood(13);
        w.ShowBonusRecover();
        Game.Frame(0.1f);
        w.ShowWarning("Warning", "Sub");
        Assert.Equal(4, w.transform.childCount);
        Assert.Equal(1f, mw.textMaintex.color.a);
        Assert.Same(recover, w.transform.GetChild(3).GetComponent<Image>().sprite);
        MiddlePopupFirstBlood shown = w.GetComponentInChildren<MiddlePopupFirstBlood>();
        Assert.Equal("我方获得一血", shown.textMain.text);
        Assert.Equal("敌方B3被摧毁", shown.textDetail.text);
        Assert.Same(friend, shown.imgFrame.sprite);

        Run(2.1f);
        Assert.Equal(fb.colorFriendMainText, shown.textMain.color);
        Assert.Equal(fb.colorFriendDetailText, shown.textDetail.color);
        Assert.Equal(0f, w.transform.GetChild(0).GetComponent<MiddlePopupWarning>().textMaintex.color.a);
        Assert.Equal(Vector3.one, rune.transform.localScale);
        Run(1.4f);
        Assert.True(rune.color.a < 0.05f);
        Run(0.6f);
        Assert.Equal(1, w.transform.childCount);
    }

    [Fact]
    public void MinimapFollowsJoinedRobots()
    {
        GameObject icon = EngineLoop.CreatePrefab("Player");
        MapPlayer mp = icon.AddComponent<MapPlayer>();
        mp.m_imgIcon = Add<UISprite>("Icon", icon.transform);
        mp.m_textID = Add<UILabel>("ID", icon.transform);
        GameObject map = new GameObject("Map");
        map.SetActive(false);
        MapPlayerManager mgr = map.AddComponent<MapPlayerManager>();
        mgr.prefabPlayer = icon;
        mgr.spRedBase = Add<UISprite>("RedBase", map.transform);
        mgr.spBlueBase = Add<UISprite>("BlueBase", map.transform);
        MapAttackRune runes = map.AddComponent<MapAttackRune>();
        runes.imgRune = new[] { Add<Image>("Rune0", map.transform), Add<Image>("Rune1", map.transform) };
        runes.spSmallRed = new Sprite();
        runes.spBigBlue = new Sprite();
        runes.spBigGreen = new Sprite();
        map.SetActive(true);
        Data.ClientTeamID = 1;
        Data.rdata = Data.robotsData[3];
        foreach (int id in new[] { 3, 8, 13 })
        {
            Data.robotsData[id].robotStatus.joinState = true;
            Data.robotsData[id].robotStatus.survivalState = true;
        }
        Data.robotsData[3].position = new Vector4(14, 7.5f, 0, 90);
        Data.attackRuneStatus[0].status = 3;
        Data.attackRuneStatus[1].status = 7;
        Game.Frame(0.1f);
        Game.Frame(0.1f);

        MapPlayer[] players = mgr.GetComponentsInChildren<MapPlayer>(true);
        Assert.Equal(new byte[] { 13, 3 }, players.Select(p => p.RobotID));
        MapPlayer self = players.Single(p => p.RobotID == 3);
        Assert.Equal("Icon_Green", self.m_imgIcon.spriteName);
        Assert.Equal(Vector3.zero, self.transform.localPosition);
        Assert.Equal(270f, self.m_imgIcon.transform.eulerAngles.z, 3);
        Assert.Equal("Icon_Blue", players[0].m_imgIcon.spriteName);
        Assert.Equal("3", players[0].m_textID.text);
        Assert.False(players[0].gameObject.activeSelf);
        Assert.Same(runes.spSmallRed, runes.imgRune[0].sprite);
        Assert.Same(runes.spBigBlue, runes.imgRune[1].sprite);

        // A robot that joins later is red, and the own icon is moved last; far positions clamp.
        Data.robotsData[2].robotStatus.joinState = true;
        Data.robotsData[2].robotStatus.survivalState = true;
        Data.robotsData[2].position = new Vector4(-5, 100, 0, 0);
        Data.robotsData[3].robotStatus.survivalState = false;
        Data.attackRuneStatus[0].status = 5;
        Game.Frame(0.1f);
        Game.Frame(0.1f);
        MapPlayer red = mgr.GetComponentsInChildren<MapPlayer>(true).Single(p => p.RobotID == 2);
        Assert.Equal("Icon_red", red.m_imgIcon.spriteName);
        Assert.Equal(new Vector3(-210, 110, 0), red.transform.localPosition);
        Assert.Same(self.transform, map.transform.GetChild(map.transform.childCount - 1));
        Assert.Equal("Icon_deathRed", self.m_imgIcon.spriteName);
        Assert.Equal(Color.gray, self.m_textID.color);
        Assert.Same(runes.spBigGreen, runes.imgRune[0].sprite);

        Data.robotsData[13].robotStatus.joinState = false;
        Game.Frame(0.1f);
        Assert.Equal(2, mgr.GetComponentsInChildren<MapPlayer>(true).Length);
    }

    static SupplyUIItem SupplyPanel(string name, Transform parent, SupplyUIItem.ItemState side)
    {
        SupplyUIItem ui = Add<SupplyUIItem>(name, parent);
        Transform t = ui.transform;
        ui.itemstate = side;
        ui.sp_robot = Add<UISprite>("Robot", t);
        ui.sp_compel = Add<UISprite>("Compel", t);
        ui.sp_occupy = Add<UISprite>("Occupy", t);
        ui.sp_colorBar = Add<UISprite>("Lamp", t);
        ui.compelLabel = Add<UILabel>("CompelLabel", t);
        ui.occupyLabel = Add<UILabel>("OccupyLabel", t);
        ui.inCompelLabel = Add<UILabel>("InCompelLabel", t);
        ui.btn_compel = Add<UIButton>("BtnCompel", t);
        UIButton Button(string n)
        {
            UIButton b = Add<UIButton>(n, t);
            b.gameObject.AddComponent<UISprite>();
            b.gameObject.AddComponent<BoxCollider>();
            Add<UILabel>("Label", b.transform);
            return b;
        }
        ui.btn_add50 = Button("Add50");
        ui.btn_add100 = Button("Add100");
        ui.btn_add200 = Button("Add200");
        return ui;
    }

    [Fact]
    public void SupplyStationRequestsBullets()
    {
        SupplyWidget w = Add<SupplyWidget>("SupplyWidget");
        w.label = Add<UILabel>("Label", w.transform);
        w.leftLabel = Add<UILabel>("LeftLabel", w.transform);
        w.rightLabel = Add<UILabel>("RightLabel", w.transform);
        w.greenColor = Color.green;
        SupplyMiddle mid = w.middleWidget = Add<SupplyMiddle>("Middle", w.transform);
        mid.middle_leftBulletsLabel = Add<UILabel>("Bullets", mid.transform);
        mid.middle_supplyStateLabel = Add<UILabel>("State", mid.transform);
        mid.middle_messageFrame = Add<UISprite>("Frame", mid.transform);
        mid.middle_messgeLabel = Add<UILabel>("Message", mid.transform);
        SupplyUIItem left = w.leftUI = SupplyPanel("Left", w.transform, SupplyUIItem.ItemState.left);
        SupplyUIItem right = w.rightUI = SupplyPanel("Right", w.transform, SupplyUIItem.ItemState.right);
        Data.ClientTeamID = 1;
        Data.LoginStatus = 1;
        Data.rdata = Data.robotsData[3];
        Data.supplyStatus[1] = new SupplySync { supplyId = 1, usableBullets = 120, rfid_robotIdArr = new byte[] { 0, 3 } };
        Data.supplyStatus[2] = new SupplySync { supplyId = 2, usableBullets = 120, rfid_robotIdArr = new byte[2] };
        Cursor.lockState = CursorLockMode.Locked;
        Game.Frame(0.1f);

        Assert.Equal("弹药库储备", w.label.text);
        Assert.False(GameManager.Instance.bReadUserInput);
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        Assert.Equal("supply_lamp_green", left.sp_colorBar.spriteName);
        Assert.Equal("supply_robot_light", left.sp_robot.spriteName);
        Assert.Equal(new[] { UIButtonColor.State.Normal, UIButtonColor.State.Normal, UIButtonColor.State.Disabled },
            new[] { left.btn_add50.state, left.btn_add100.state, left.btn_add200.state });
        Assert.Equal("120", mid.middle_leftBulletsLabel.text);
        Assert.Equal("准备就绪，选择加弹数", mid.middle_supplyStateLabel.text);
        Assert.Equal(Color.green, mid.middle_supplyStateLabel.color);
        Assert.True(right.btn_compel.gameObject.activeSelf);
        Assert.Equal("supply_lamp_gray", right.sp_colorBar.spriteName);

        // Forcing only marks the gate locally; a reserve under 50 leaves every request off.
        EventDelegate.Execute(right.btn_compel.onClick);
        Data.supplyStatus[1].usableBullets = 30;
        Game.Frame(0.1f);
        Assert.Equal("supply_lamp_yellow", right.sp_colorBar.spriteName);
        Assert.True(right.sp_compel.gameObject.activeSelf);
        Assert.Equal(UIButtonColor.State.Disabled, left.btn_add50.state);
        Assert.False(left.btn_add50.GetComponent<BoxCollider>().enabled);

        Data.supplyStatus[1] = new SupplySync { state = SupplyStateDef.Freed, usableBullets = 120, makeBullets = 100, rfid_robotIdArr = new byte[] { 3, 0 } };
        Game.Frame(0.1f);
        Assert.Equal("supply_button_addbulleting", left.btn_add100.GetComponent<UISprite>().spriteName);
        Assert.Equal("加弹中", mid.middle_supplyStateLabel.text);

        Data.supplyStatus[1].state = SupplyStateDef.Idle;
        Game.Frame(0.1f);
        SendClientTcpProtoEvent sent = null;
        Action<SendClientTcpProtoEvent> onSend = e => sent = e;
        EventLoop net = ThreadPool.UINetLoop;
        net.AddEvent(EventDef.SendClientTcpProto, onSend);
        try
        {
            EventDelegate.Execute(left.btn_add100.onClick);
            Assert.True(Game.PumpUntil(() => sent != null));
        }
        finally
        {
            net.RemoveEvent(EventDef.SendClientTcpProto, onSend);
        }
        Assert.Equal(ProtoDef.GMCommand, sent.protoid);
        GameMangerCommand gm = (GameMangerCommand)ProtoManager.BytesToStruct(sent.data, 0, typeof(GameMangerCommand));
        Assert.Equal("-supplyfreed 1 3 100", System.Text.Encoding.UTF8.GetString(gm.cmd, 0, gm.len));
        Assert.Equal(0, gm.cmd[gm.len]);
        Assert.False(w.gameObject.activeSelf);
        Assert.True(GameManager.Instance.bReadUserInput);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);

        Data.LoginStatus = 0;
        w.gameObject.SetActive(true);
        Game.Frame(0.1f);
        Assert.Equal("未连接服务器", mid.middle_messgeLabel.text);
        Assert.Equal("0", mid.middle_leftBulletsLabel.text);
        Assert.Equal("supply_lamp_gray", left.sp_colorBar.spriteName);
    }

    [Fact]
    public void AmmoAndReserveReadouts()
    {
        ShowSupplyBullets reserve = Add<ShowSupplyBullets>("Reserve");
        reserve.number = Add<UILabel>("Number", reserve.transform);
        BulletsDisplay ammo = Add<BulletsDisplay>("Ammo");
        ammo.textBullets = Add<UILabel>("Count", ammo.transform);
        ammo.textUnit = Add<UILabel>("Unit", ammo.transform);
        ShootNum shot = Add<ShootNum>("ShootNum");
        shot.shootNumLabel = Add<Text>("Label", shot.transform);
        Data.ClientTeamID = 2;
        Data.supplyStatus[1].usableBullets = 80;
        Data.supplyStatus[3].usableBullets = 40;
        Data.rdata.robotStatus.connState = true;
        Data.rdata.bulletSum = 17;
        Data.rdata.golfSum = 5;
        Game.Frame(0.1f);

        Assert.Equal("40", reserve.number.text);
        Assert.Equal("发弹量", ammo.textUnit.text);
        Assert.Equal("17pcs", ammo.textBullets.text);
        Assert.Equal("22", shot.shootNumLabel.text);
        Data.ClientTeamID = 1;
        Data.gunType = 1;
        Game.Frame(0.1f);
        Assert.Equal("80", reserve.number.text);
        Assert.Equal("5pcs", ammo.textBullets.text);
        Data.rdata.robotStatus.connState = false;
        Game.Frame(0.1f);
        Assert.Null(ammo.textBullets.text);
    }

    [Fact]
    public void SightHeatRingAndToggles()
    {
        ShootWidget shoot = Add<ShootWidget>("Shoot");
        shoot.overHeatBackgroud = Add<UISprite>("Back", shoot.transform);
        shoot.overHeatSprite = Add<UISprite>("Ring", shoot.transform);
        shoot.aimSmall = Add<UISprite>("AimSmall", shoot.transform);
        shoot.aimBig = Add<UISprite>("AimBig", shoot.transform);
        shoot.txt_overHeat = new GameObject("HeatText");
        SightWidght sight = Add<SightWidght>("Sight");
        sight.btnOpen = Add<UIButton>("Open", sight.transform);
        sight.btnClose = Add<UIButton>("Close", sight.transform);
        sight.imgOpen = Add<UISprite>("OpenSig", sight.transform);
        sight.imgClose = Add<UISprite>("CloseSig", sight.transform);
        GunTypeWidget gun = Add<GunTypeWidget>("Gun");
        gun.btnSmallGun = Add<UIButton>("Small", gun.transform);
        gun.btnBigGun = Add<UIButton>("Big", gun.transform);
        gun.smallSig = Add<UISprite>("SmallSig", gun.transform);
        gun.bigSig = Add<UISprite>("BigSig", gun.transform);
        Data.rdata.robotStatus.connState = true;
        Data.rdata.robotType = 1;
        Data.rdata.smallFixHeat = 120;
        Data.rdata.smallCurHeat = 120;
        Data.rdata.bigFixHeat = 100;
        Data.rdata.bigCurHeat = 300;
        Game.Frame(0.1f);

        Assert.True(shoot.aimSmall.gameObject.activeSelf);
        Assert.Equal(Color.white, sight.imgOpen.color);
        Assert.Equal(Color.white, gun.smallSig.color);
        Assert.Equal(Color.clear, gun.bigSig.color);
        Assert.Equal("overheat_circle_blue", shoot.overHeatSprite.spriteName);
        Assert.Equal(0.5f, shoot.overHeatSprite.fillAmount);
        Assert.False(shoot.txt_overHeat.activeSelf);
        Data.rdata.smallCurHeat = 200;
        Game.Frame(0.1f);
        Assert.Equal("overheat_circle", shoot.overHeatSprite.spriteName);
        Assert.True(shoot.txt_overHeat.activeSelf);

        EventDelegate.Execute(sight.btnClose.onClick);
        EventDelegate.Execute(gun.btnBigGun.onClick);
        Game.Frame(0.1f);
        Assert.False(shoot.aimBig.gameObject.activeSelf);
        Assert.Equal(Color.clear, sight.imgOpen.color);
        Assert.Equal(Color.white, sight.imgClose.color);
        Assert.Equal((byte)1, Data.gunType);
        Assert.Equal(Color.white, gun.bigSig.color);
        Assert.Equal("overheat_circle_max", shoot.overHeatSprite.spriteName);

        Data.rdata.robotStatus.connState = false;
        Game.Frame(0.1f);
        Assert.False(shoot.overHeatSprite.gameObject.activeSelf);
        Assert.False(shoot.txt_overHeat.activeSelf);
    }

    [Fact]
    public void SelfDestroyingHelpers()
    {
        CountdownDestroy cd = Add<CountdownDestroy>("Countdown");
        cd.tick = 0.5f;
        Death_Defence dd = Add<Death_Defence>("Defence");
        dd.showTime = 1f;
        Run(0.4f);
        Assert.True(cd && dd);
        Run(0.3f);
        Assert.False(cd);
        Assert.True(dd);
        Run(0.5f);
        Assert.False(dd);
    }
}
