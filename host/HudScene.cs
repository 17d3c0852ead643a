using System;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scene
{
    /// <summary>
    /// The HUD's widget prefabs that BattlePanel.Start loads through the widget factory, the buff
    /// icons BuffFactory clones, the validate panel of the result sequence, and the warning widget
    /// the battle panel holds. HelpPanel and AirplaneWidget carry none of the program's components:
    /// the engine's blank placeholder stands for them.
    /// </summary>
    static void BuildHud(BattlePanel panel)
    {
        const string battlePath = "Prefabs/UI/Battle/";
        TopWidget top = Hud<TopWidget>(battlePath + "TopWidget/TopWidget", t =>
        {
            t.prefab_redInfo = Wired<RedHeadShootInfo>("RedInfo").gameObject;
            t.prefab_blueInfo = Wired<BlueHeadShootInfo>("BlueInfo").gameObject;
        });
        top.grid_red.gameObject.AddComponent<UIGrid>();
        top.grid_blue.gameObject.AddComponent<UIGrid>();
        // The match clock stands in the top bar.
        Wire(Child(top.gameObject, "GameTime").AddComponent<GameTimeWidget>());
        // So do the scores and the round markers (the factory's path names them TopWidget/Scores).
        DisplayRound round = (DisplayRound)Wire(Child(top.gameObject, "Scores").AddComponent<DisplayRound>());
        round.prefab_rounditem.AddComponent<UISprite>();
        round.redScoreText.text = round.blueScoreText.text = "0";
        round.roundArray.gameObject.AddComponent<UIGrid>();
        for (byte team = 1; team <= 2; team++)
        {
            HorizontalHPSlider hp = Hud<HorizontalHPSlider>(battlePath + (team == 1 ? "TopWidget/RedBaseHP" : "TopWidget/BlueBaseHP"),
                s => Parts(s, "guard", "airPlane", "Shield", "guardInfo", "guardTime"));
            hp.teamID = team;
            hp.collegeIcon.atlas = hp.collegeIcon.gameObject.AddComponent<UIAtlas>();
        }

        MessageWidget messages = Hud<MessageWidget>(battlePath + "MessageWidget/MessageWidget", m => m.grid = m.gameObject.AddComponent<UIGrid>());
        messages.prefabMessageItem.AddComponent<UISprite>();
        Child(messages.prefabMessageItem, "Text").AddComponent<UILabel>();
        messages.colorYellow = Color.yellow;
        messages.colorRed = Color.red;
        messages.colorGreen = Color.green;
        Hud<BuffWidget>(battlePath + "MiddlePopup/BuffWidget", b => b.girdTransform = (b.grid = Child(b.gameObject, "Grid").AddComponent<UIGrid>()).transform);
        // The icons' parts, found by these names.
        Hud<BuffShowWithCD>(BuffFactory.prefab_buff_hastime_path, b =>
        {
            BuffIcon(b.gameObject, out b.InnerImage, out b.BorderImage);
            b.TxtCD = Child(b.gameObject, "CDText").AddComponent<UILabel>();
        });
        Hud<BuffShowWithSpine>(BuffFactory.prefab_buff_spine_path, b => BuffIcon(b.gameObject, out b.InnerImage, out b.BorderImage));
        OverLimitHint overLimit = Hud<OverLimitHint>(battlePath + "MiddlePopup/OverLimitHint");
        overLimit.overLimitHint.AddComponent<Image>();
        Child(overLimit.overLimitHint, "Text").AddComponent<Text>();
        // The bottom bar: HPWidget shows its HP and energy bars (HPEnerySlider, EnerySlider) for robots that have them.
        HPWidget bottom = Hud<HPWidget>(battlePath + "BottomHPWidget/BottomHPWidget", h => Parts(h, "hpWidght"));
        Wire(bottom.hpWidght.AddComponent<HPEnerySlider>());
        ((EnerySlider)Wire(bottom.hpWidght.AddComponent<EnerySlider>())).red = Color.red;

        DeathWidget death = Hud<DeathWidget>(battlePath + "DeathWidget/DeathWidget", w =>
        {
            w.death_robot = Wired<Death_Robot>("death_robot").gameObject;
            w.death_normal = Wired<Death_Robots>("death_normal").gameObject;
            w.death_first = Wired<Death_Robots>("death_first").gameObject;
            w.message_tip = Wired<MessageTipInfo>("message_tip").gameObject;
        });
        // Banners show for 3 s.
        death.death_robot.GetComponent<Death_Robot>().showTime = 3f;
        death.death_normal.GetComponent<Death_Robots>().showTime = 3f;
        death.death_first.GetComponent<Death_Robots>().showTime = 3f;
        death.message_tip.GetComponent<MessageTipInfo>().showTime = 3f;
        // The shooting HUD: sight and heat ring, its overheat text (OverHeatHint), the ammo count and the shot speed.
        ShootWidget shoot = Hud<ShootWidget>(battlePath + "ShootWidget/ShootWidget", s => Parts(s, "txt_overHeat"));
        Wire(shoot.txt_overHeat.AddComponent<OverHeatHint>());
        Wire(Child(shoot.gameObject, "Bullets").AddComponent<BulletsDisplay>());
        Wire(Child(shoot.gameObject, "Speed").AddComponent<SpeedDisplay>());

        Hud<RobotIdentifierWidget>(battlePath + "LeftSideWidgets/RobotIdentifierWidget");
        ConnectStatusWidget lights = Hud<ConnectStatusWidget>(battlePath + "LeftSideWidgets/ConnectStatusWidget");
        // The lights' captions, keys of the language table, after the fields' names.
        lights.strLogin = "登录";
        lights.strControl = "遥控";
        lights.strVideo = "图传";
        lights.strRobot = "机器人";
        lights.strModel = "模块";
        lights.strStuPC = "学生电脑";
        Hud<ShowSupplyBullets>(battlePath + "LeftSideWidgets/SupplyBulletsShow");
        // BattlePanel.warningWidget, the module-offline warning, among the panel's widgets.
        panel.warningWidget = (WarningWidget)Wire(Child(panel.transform.Find("BattlePanelWigets").gameObject, "WarningWidget").AddComponent<WarningWidget>());

        MapPlayerManager map = Hud<MapPlayerManager>(battlePath + "RightWidget/Mapp", m => m.prefabPlayer = Wired<MapPlayer>("Player").gameObject);
        MapAttackRune runes = (MapAttackRune)Wire(map.gameObject.AddComponent<MapAttackRune>());
        runes.imgRune = new[]
        {
            Child(map.gameObject, "RuneRed").AddComponent<Image>(), Child(map.gameObject, "RuneBlue").AddComponent<Image>(),
        };

        HitHintWidget hits = Hud<HitHintWidget>(battlePath + "MiddlePopup/HitHintWidget");
        hits.RedBloodLayer = Wired<HitHintEffect>("Blood").gameObject;
        hits.HitUp = Wired<HitHintEffect>("Up").gameObject;
        hits.HitLeft = Wired<HitHintEffect>("Left").gameObject;
        hits.HitDown = Wired<HitHintEffect>("Down").gameObject;
        hits.HitRight = Wired<HitHintEffect>("Right").gameObject;
        Hud<OverHeatMask>("Prefabs/UI/Masks/MaskOverHeat");

        // The Tab panel lists the robots' HP: a TeamateHeadHP for each robot of the top bar.
        TeamatesHP tab = Hud<TeamatesHP>("Prefabs/UI/TabPanel/TabPanel");
        foreach (int id in new[] { 1, 2, 3, 4, 5, 11, 12, 13, 14, 15 })
        {
            ((TeamateHeadHP)Wire(Child(tab.gameObject, "Robot" + id).AddComponent<TeamateHeadHP>())).robotid = id;
        }
        SupplyWidget supply = Hud<SupplyWidget>("Prefabs/UI/Supply/SupplyWidget");
        supply.redColor = Color.red;
        supply.greenColor = Color.green;
        supply.yellowColor = Color.yellow;
        supply.rightUI.itemstate = SupplyUIItem.ItemState.right;
        foreach (SupplyUIItem gate in new[] { supply.leftUI, supply.rightUI })
        {
            foreach (UIButton b in new[] { gate.btn_add50, gate.btn_add100, gate.btn_add200 })
            {
                b.gameObject.AddComponent<UISprite>();
                b.gameObject.AddComponent<BoxCollider>();
                Child(b.gameObject, "Label").AddComponent<UILabel>();
            }
        }

        ValidatePanel validate = Hud<ValidatePanel>("Prefabs/UI/ValidatePanel/ValidatePanel");
        validate.prefab_red = Wired<ValidateRobotInfo>("RedRow").gameObject;
        validate.prefab_blue = Wired<ValidateRobotInfo>("BlueRow").gameObject;
        Wire(Child(validate.gameObject, "MiddleData").AddComponent<MiddleData>());

        // The prefab that Resources.Load gives for this path, carrying T: parts sets what the prefab
        // holds other than Wire would, then Wire sets the rest.
        static T Hud<T>(string path, Action<T> parts = null) where T : Component
        {
            T c = Prefab(path.Substring(path.LastIndexOf('/') + 1)).AddComponent<T>();
            parts?.Invoke(c);
            Wire(c);
            Resources.Register(path, c.gameObject);
            return c;
        }

        static void BuffIcon(GameObject icon, out UISprite inner, out UISprite border)
        {
            Child(icon, "BuffImg").AddComponent<UISprite>();
            inner = Child(icon, "InnerImg").AddComponent<UISprite>();
            border = Child(icon, "BorderImg").AddComponent<UISprite>();
        }

        // These GameObject fields are objects of the widget's own that it shows and hides.
        static void Parts(Component c, params string[] fields)
        {
            foreach (string f in fields)
            {
                c.GetType().GetField(f).SetValue(c, Child(c.gameObject, f));
            }
        }
    }
}
