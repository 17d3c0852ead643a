/*
 * Checks the rest of the battle HUD the same way the other Hud tests do: buff icons built from the
 * buff table, the one-at-a-time kill and event banners, the message feed, the minimap, the supply
 * station and the command it sends, the shooting HUD and its gun keys, the settings page's sight
 * and gun toggles, and the middle popups. Inputs come from ClientDataManager fields, messages
 * posted onto the main loop, held keys and button delegates run through EventDelegate.Execute.
 * Engine frames then let the widgets redraw before the asserts.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The second group of HUD widgets in the host's scene, fed as the program feeds them: buffs,
/// banners, message feed, minimap, supply station, and the shooting HUD; and the widgets of other
/// prefabs (popups, sight and gun toggles, self-destroying helpers) on their own.
/// </summary>
public class HudPart2Tests : Hud
{
    /// <summary>
    /// Transform.Find returns null for a missing child name, so a wrong name fails here with a null
    /// reference rather than with an assert.
    /// </summary>
    static UISprite Part(GameObject go, string child)
    {
        return go.transform.Find(child).GetComponent<UISprite>();
    }

    [Fact]
    public void BuffTableLoadsFromGb2312File()
    {
        BuffConfigItem heal = BuffConfig.GetBuffItem(1);
        Assert.Equal("补血点回血符", heal.buffKey);
        Assert.Equal("buff_heal", heal.imgSource);
        Assert.Equal(new[] { 255, 100, 142 }, new[] { heal.color.r, heal.color.g, heal.color.b });
        Assert.Equal(1f, heal.color.a);
        Assert.True(heal.bShow);
        Assert.Equal(10, heal.remainTime);
        // Ids 1 to 255 are scanned, with ?. because GetBuffItem returns null for an id without an
        // entry (200 is one); Single also proves the key appears exactly once.
        BuffConfigItem guard = Enumerable.Range(1, 255).Select(BuffConfig.GetBuffItem).Single(b => b?.buffKey == "无哨兵基地减伤符");
        Assert.False(guard.bShow);
        // Every key the icon frames are chosen by is in the table.
        Assert.All(BuffFactory.m_borderSpriteDic.Keys, k => Assert.Contains(Enumerable.Range(1, 255).Select(BuffConfig.GetBuffItem), b => b?.buffKey == k));
        Assert.Null(BuffConfig.GetBuffItem(200));
    }

    [Fact]
    public void BuffBarShowsSlotsAndBulletFlash()
    {
        // Three filled slots give two icons: buff 1 first, then the one drawn as buff_invincible.
        d.rdata.buffSlots[0] = new BuffItem { buffId = 1, cdTime = 7.5f };
        d.rdata.buffSlots[1] = new BuffItem { buffId = 9 };
        d.rdata.buffSlots[2] = new BuffItem { buffId = 17, cdTime = 3 };
        Run(0.2f);

        Transform grid = panel.buffWidget.girdTransform;
        Assert.Equal(2, grid.childCount);
        GameObject timed = grid.GetChild(0).gameObject;
        Assert.Equal("buff_heal", Part(timed, "BuffImg").spriteName);
        Assert.Equal("buff_frame_gray", Part(timed, "InnerImg").spriteName);
        Assert.Equal("buff_frame_pink", Part(timed, "BorderImg").spriteName);
        // Buff 1 has 7.5 s left of its table time of 10, so the border fills 7.5 / 10 = 0.75 and
        // the label reads 7 in the table's colour 255, 100, 142.
        Assert.Equal(0.75f, Part(timed, "BorderImg").fillAmount);
        UILabel cd = timed.transform.Find("CDText").GetComponent<UILabel>();
        Assert.Equal("7", cd.text);
        Assert.Equal(new Color(1f, 100 / 255f, 142 / 255f, 1f), cd.color);
        GameObject spin = grid.GetChild(1).gameObject;
        Assert.Equal("buff_invincible", Part(spin, "BuffImg").spriteName);
        Assert.Equal(grid.GetChild(0).localPosition.x + panel.buffWidget.grid.cellWidth, spin.transform.localPosition.x);
        // After 0.5 s the second icon is back at unit scale and its border has rotated away from
        // 0.
        Run(0.5f);
        Assert.Equal(Vector3.one, spin.transform.localScale);
        Assert.NotEqual(0f, Part(spin, "BorderImg").transform.eulerAngles.z);

        // A new cd of 2 relabels the existing icon, and emptying slot 1 removes the second icon.
        d.rdata.buffSlots[0] = new BuffItem { buffId = 1, cdTime = 2 };
        d.rdata.buffSlots[1] = new BuffItem();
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
        Assert.Equal("buff_bullet", Part(bullet, "BuffImg").spriteName);
        Assert.False(Part(bullet, "InnerImg").enabled);
        Assert.Equal("buff_frame_blue", Part(bullet, "BorderImg").spriteName);
        Run(1.6f);
        Assert.Equal(1, grid.childCount);

        // ClearAll empties the grid, and the empty grid is read after one frame of zero length.
        panel.buffWidget.ClearAll();
        Game.Frame(0f);
        Assert.Equal(0, grid.childCount);
    }

    [Fact]
    public void BannersShowOneAtATime()
    {
        d.ClientTeamID = 1;
        DeathWidget w = Find<DeathWidget>();
        // All messages are queued before any frame, so the widget shows them one after another.
        // The duplicate judged death of robot 3 shows once, and neither robot 8's death nor the
        // type 1 message appears in the sequence.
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
        // Runs up to 40 frames of 0.1 s until the first child differs from the last banner read,
        // checking that no more than one banner exists at a time. It then joins each widget's
        // label text or sprite name in child order.
        string Next()
        {
            for (int i = 0; i < 40 && (w.transform.childCount == 0 || w.transform.GetChild(0).gameObject == last); i++)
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
        // Robot 14 killed by robot 5; the trailing space comes from a last widget with empty text.
        Assert.Equal("kill_blue4 kill_red5 ", Next());
        Assert.Equal("我方虚拟护盾解除", Next());
        Assert.Equal("敌方激活大能量机关", Next());
        Assert.Equal("激活小能量机关", Next());
        Assert.Equal("Base under attack", Next());
        Assert.Equal("kill_red3 判罚死亡", Next());
        // After the last banner, 32 frames leave the widget empty.
        Run(3.2f);
        Assert.Equal(0, w.transform.childCount);
    }

    [Fact]
    public void MessageFeedKeepsFiveNewest()
    {
        // The colour index i % 3 gives m2 green, m3 yellow, m4 red and m5 green, so 0 is yellow, 1
        // red and 2 green. The blank message takes no place, and the five kept are m2 to m5 and
        // last.
        for (int i = 0; i < 6; i++)
        {
            MessageWidget.Show("m" + i, i % 3);
        }
        MessageWidget.Show(" ", MessageColor.Red);
        // false turns off this line's background, which is the fifth sprite read below.
        MessageWidget.Show("last", MessageColor.Green, false);
        Game.Frame(0.1f);

        UILabel[] labels = panel.msgWidget.GetComponentsInChildren<UILabel>();
        Assert.Equal(new[] { "m2", "m3", "m4", "m5", "last" }, labels.Select(l => l.text));
        Assert.Equal(new[] { Color.green, Color.yellow, Color.red, Color.green, Color.green }, labels.Select(l => l.color));
        UISprite[] bgs = panel.msgWidget.GetComponentsInChildren<UISprite>(true);
        Assert.True(bgs[0].enabled);
        Assert.False(bgs[4].enabled);
        Assert.NotEqual(labels[0].transform.parent.localPosition, labels[4].transform.parent.localPosition);
    }

    [Fact]
    public void MinimapFollowsJoinedRobots()
    {
        d.ClientTeamID = 1;
        d.rdata = d.robotsData[3];
        foreach (int id in new[] { 3, 8, 13 })
        {
            d.robotsData[id].robotStatus.joinState = true;
            d.robotsData[id].robotStatus.survivalState = true;
        }
        // Robot 3 is the own robot: position 14, 7.5 maps to the map origin, and heading 90 turns
        // its icon to 270. Robot 8 gets no icon. The map lists 13 and then 3, with 13 blue,
        // labelled 3 and inactive.
        d.robotsData[3].position = new Vector4(14, 7.5f, 0, 90);
        // Rune status 3 shows the small red sprite and 7 the big blue one; 5 later shows the big
        // green one.
        d.attackRuneStatus[0].status = 3;
        d.attackRuneStatus[1].status = 7;
        Run(0.2f);

        MapPlayerManager map = Find<MapPlayerManager>();
        MapAttackRune runes = map.GetComponent<MapAttackRune>();
        MapPlayer[] players = map.GetComponentsInChildren<MapPlayer>(true);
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
        d.robotsData[2].robotStatus.joinState = true;
        d.robotsData[2].robotStatus.survivalState = true;
        // Robot 2 at -5, 100 is clamped to -210, 110 on the map.
        d.robotsData[2].position = new Vector4(-5, 100, 0, 0);
        // With the own robot dead, its icon takes the red death sprite and a grey id.
        d.robotsData[3].robotStatus.survivalState = false;
        d.attackRuneStatus[0].status = 5;
        Run(0.2f);
        MapPlayer red = map.GetComponentsInChildren<MapPlayer>(true).Single(p => p.RobotID == 2);
        Assert.Equal("Icon_red", red.m_imgIcon.spriteName);
        Assert.Equal(new Vector3(-210, 110, 0), red.transform.localPosition);
        Assert.Same(self.transform, map.transform.GetChild(map.transform.childCount - 1));
        Assert.Equal("Icon_deathRed", self.m_imgIcon.spriteName);
        Assert.Equal(Color.gray, self.m_textID.color);
        Assert.Same(runes.spBigGreen, runes.imgRune[0].sprite);

        // Robot 13 leaving drops its icon, which leaves 2.
        d.robotsData[13].robotStatus.joinState = false;
        Game.Frame(0.1f);
        Assert.Equal(2, map.GetComponentsInChildren<MapPlayer>(true).Length);
    }

    [Fact]
    public void SupplyStationRequestsBullets()
    {
        d.ClientTeamID = 1;
        d.LoginStatus = 1;
        d.rdata = d.robotsData[3];
        // Supply 1 lists robot 3 and supply 2 lists none. Pressing O opens the panel and turns
        // user input off; with 120 bullets the 50 and 100 buttons work and 200 is disabled.
        d.supplyStatus[1] = new SupplySync { supplyId = 1, usableBullets = 120, rfid_robotIdArr = new byte[] { 0, 3 } };
        d.supplyStatus[2] = new SupplySync { supplyId = 2, usableBullets = 120, rfid_robotIdArr = new byte[2] };
        Key(KeyCode.O);
        Game.Frame(0.1f);

        SupplyWidget w = panel.supplyPanel.GetComponent<SupplyWidget>();
        SupplyUIItem left = w.leftUI, right = w.rightUI;
        SupplyMiddle mid = w.middleWidget;
        Assert.Equal("120", Find<ShowSupplyBullets>().number.text);
        Assert.Equal("弹药库储备", w.label.text);
        Assert.False(GameManager.Instance.bReadUserInput);
        Assert.Equal("supply_lamp_green", left.sp_colorBar.spriteName);
        Assert.Equal("supply_robot_light", left.sp_robot.spriteName);
        Assert.Equal(new[] { UIButtonColor.State.Normal, UIButtonColor.State.Normal, UIButtonColor.State.Disabled },
            new[] { left.btn_add50.state, left.btn_add100.state, left.btn_add200.state });
        // A reserve below 50 leaves no amount to pick.
        d.supplyStatus[1].usableBullets = 30;
        Game.Frame(0.1f);
        Assert.Equal(UIButtonColor.State.Disabled, left.btn_add50.state);
        d.supplyStatus[1].usableBullets = 120;
        Game.Frame(0.1f);
        Assert.Equal("120", mid.middle_leftBulletsLabel.text);
        Assert.Equal("准备就绪，选择加弹数", mid.middle_supplyStateLabel.text);
        Assert.Equal(Color.green, mid.middle_supplyStateLabel.color);
        Assert.True(right.btn_compel.gameObject.activeSelf);
        Assert.Equal("supply_lamp_gray", right.sp_colorBar.spriteName);

        // Forcing only marks the gate locally; a reserve under 50 leaves every request off.
        EventDelegate.Execute(right.btn_compel.onClick);
        d.supplyStatus[1].usableBullets = 30;
        Game.Frame(0.1f);
        Assert.Equal("supply_lamp_yellow", right.sp_colorBar.spriteName);
        Assert.True(right.sp_compel.gameObject.activeSelf);
        Assert.Equal(UIButtonColor.State.Disabled, left.btn_add50.state);
        Assert.False(left.btn_add50.GetComponent<BoxCollider>().enabled);

        // The Freed state, with robot 3 in the first slot and 100 made, shows the 100 button and
        // the state label as adding.
        d.supplyStatus[1] = new SupplySync { state = SupplyStateDef.Freed, usableBullets = 120, makeBullets = 100, rfid_robotIdArr = new byte[] { 3, 0 } };
        Game.Frame(0.1f);
        Assert.Equal("supply_button_addbulleting", left.btn_add100.GetComponent<UISprite>().spriteName);
        Assert.Equal("加弹中", mid.middle_supplyStateLabel.text);

        d.supplyStatus[1].state = SupplyStateDef.Idle;
        Game.Frame(0.1f);
        // The handler sits on UINetLoop rather than the main loop and is removed in finally, so it
        // stays off the loop for later tests. PumpUntil drains the main loop for up to its default
        // 5 s until a GM command has been seen.
        SendClientTcpProtoEvent sent = null;
        System.Action<SendClientTcpProtoEvent> onSend = e => sent = e;
        ThreadPool.UINetLoop.AddEvent(EventDef.SendClientTcpProto, onSend);
        try
        {
            EventDelegate.Execute(left.btn_add100.onClick);
            Assert.True(Game.PumpUntil(() => sent != null && sent.protoid == ProtoDef.GMCommand));
        }
        finally
        {
            ThreadPool.UINetLoop.RemoveEvent(EventDef.SendClientTcpProto, onSend);
        }
        // The sent bytes decode to the command for supply 1, robot 3 and 100 bullets, with a zero
        // byte after its len characters. The panel then closes, input is back on and the cursor is
        // locked.
        GameMangerCommand gm = (GameMangerCommand)ProtoManager.BytesToStruct(sent.data, 0, typeof(GameMangerCommand));
        Assert.Equal("-supplyfreed 1 3 100", System.Text.Encoding.UTF8.GetString(gm.cmd, 0, gm.len));
        Assert.Equal(0, gm.cmd[gm.len]);
        Assert.False(w.gameObject.activeSelf);
        Assert.True(GameManager.Instance.bReadUserInput);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);

        // Reopened while logged out, the panel reports no server connection, shows 0 bullets and a
        // grey lamp.
        d.LoginStatus = 0;
        Key(KeyCode.O);
        Game.Frame(0.1f);
        Assert.Equal("未连接服务器", mid.middle_messgeLabel.text);
        Assert.Equal("0", mid.middle_leftBulletsLabel.text);
        Assert.Equal("supply_lamp_gray", left.sp_colorBar.spriteName);
    }

    [Fact]
    public void ShootingHudShowsHeatRingAmmoAndSpeedAndFollowsTheGunKeys()
    {
        d.LoginStatus = 1;
        // Robot 1 (type 2) is the own robot. Small-gun heat 120 of 120 draws the blue ring at 0.5
        // with no hint, and a speed of 31 over the limit of 30 is red. Heat 200 switches to the
        // plain ring and shows the overheat hint.
        RobotUIData r = d.rdata = Bot(1, 2, 100, 200);
        r.smallFixHeat = 120;
        r.smallCurHeat = 120;
        r.bigFixHeat = 100;
        r.bigCurHeat = 300;
        r.bulletSum = 17;
        r.golfSum = 5;
        r.smallSpeed = 31;
        r.smallFixSpeed = 30;
        r.bigSpeed = 10;
        r.bigFixSpeed = 16;
        Game.Frame(0.1f);
        ShootWidget shoot = Find<ShootWidget>();
        BulletsDisplay ammo = shoot.GetComponentInChildren<BulletsDisplay>();
        SpeedDisplay speed = shoot.GetComponentInChildren<SpeedDisplay>();
        Assert.True(shoot.aimSmall.gameObject.activeSelf);
        Assert.Equal("overheat_circle_blue", shoot.overHeatSprite.spriteName);
        Assert.Equal(0.5f, shoot.overHeatSprite.fillAmount);
        Assert.False(shoot.txt_overHeat.activeSelf);
        Assert.Equal("发弹量", ammo.textUnit.text);
        Assert.Equal("17pcs", ammo.textBullets.text);
        Assert.Equal("射速", speed.textUnit.text);
        Assert.Equal("31.00m/s", speed.textSpeed.text);
        Assert.Equal(Color.red, speed.textSpeed.color);
        r.smallCurHeat = 200;
        Run(0.2f);
        Assert.Equal("overheat_circle", shoot.overHeatSprite.spriteName);
        Assert.Equal("热量超限", shoot.txt_overHeat.GetComponent<OverHeatHint>().textOverheat.text);

        // The hero's key 2 takes the big gun.
        Key(KeyCode.Alpha2);
        // On the big gun, heat 300 over 100 draws the max ring, ammo shows the golf count of 5,
        // and a speed of 10 under 16 is white.
        Game.Frame(0.1f);
        Assert.Equal("overheat_circle_max", shoot.overHeatSprite.spriteName);
        Assert.Equal("5pcs", ammo.textBullets.text);
        Assert.Equal("10.00m/s", speed.textSpeed.text);
        Assert.Equal(Color.white, speed.textSpeed.color);
        // Offline hides the ring and hint and leaves the ammo and speed texts null.
        r.robotStatus.connState = false;
        Game.Frame(0.1f);
        Assert.False(shoot.overHeatSprite.gameObject.activeSelf);
        Assert.False(shoot.txt_overHeat.activeSelf);
        Assert.Null(ammo.textBullets.text);
        Assert.Null(speed.textSpeed.text);
    }

    [Fact]
    public void SightAndGunTogglesSetTheDataAndTheirMarkers()
    {
        // Opens the aim point page of the settings panel on the canvas; the toggles start at sight
        // open and small gun.
        SetModulePanel settings = Scene.OpenSettingsPage(canvas, Scene.AimPointPage);
        SightWidght sight = settings.GetComponentInChildren<SightWidght>();
        GunTypeWidget gun = settings.GetComponentInChildren<GunTypeWidget>();
        Game.Frame(0.1f);
        Assert.Equal(Color.white, sight.imgOpen.color);
        Assert.Equal(Color.white, gun.smallSig.color);
        Assert.Equal(Color.clear, gun.bigSig.color);

        // Clicks run through the buttons' onClick delegates. Closing the sight hides the big aim
        // of the scene's ShootWidget, and the big gun button sets gunType to 1.
        EventDelegate.Execute(sight.btnClose.onClick);
        EventDelegate.Execute(gun.btnBigGun.onClick);
        Game.Frame(0.1f);
        Assert.False(Find<ShootWidget>().aimBig.gameObject.activeSelf);
        Assert.Equal(Color.clear, sight.imgOpen.color);
        Assert.Equal(Color.white, sight.imgClose.color);
        Assert.Equal((byte)1, d.gunType);
        Assert.Equal(Color.white, gun.bigSig.color);
    }

    [Fact]
    public void MiddlePopupsFadeAndGo()
    {
        MiddlePopupWidget w = panel.middlePopupWidget;
        MiddlePopupItem mi = w.prefPopupItem.GetComponent<MiddlePopupItem>();
        MiddlePopupFirstBlood fb = w.prefPopupFirstBlood.GetComponent<MiddlePopupFirstBlood>();
        MiddlePopupWarning mw;
        // Team 1 with rune status 3 and 7 puts a rune popup at child 1 using the small attack rune
        // sprite. After first blood for robot 13, bonus recover and a warning, the warning added
        // last sits at child 0 and bonus recover at child 3.
        d.ClientTeamID = 1;
        d.attackRuneStatus[0].status = 3;
        d.attackRuneStatus[1].status = 7;
        Game.Frame(0.1f);

        Image rune = w.transform.GetChild(1).GetComponent<Image>();
        Assert.Same(mi.spSmallAttackRune, rune.sprite);
        w.ShowFirstBlood(13);
        w.ShowBonusRecover();
        Game.Frame(0.1f);
        w.ShowWarning("Warning", "Sub");
        Assert.Equal(4, w.transform.childCount);
        mw = w.GetComponentInChildren<MiddlePopupWarning>();
        Assert.Equal(1f, mw.textMaintex.color.a);
        Assert.Same(mi.spBonusRecover, w.transform.GetChild(3).GetComponent<Image>().sprite);
        MiddlePopupFirstBlood shown = w.GetComponentInChildren<MiddlePopupFirstBlood>();
        Assert.Equal("我方获得一血", shown.textMain.text);
        Assert.Equal("敌方B3被摧毁", shown.textDetail.text);
        Assert.Same(fb.spFirstBloodFriend, shown.imgFrame.sprite);

        // After 21 frames the first-blood texts have the friendly colours, the warning has faded
        // to alpha 0 and the rune popup is at unit scale. 14 more frames fade the rune almost out,
        // and 6 more leave one child.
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
}
