/*
 * Builds UI widgets by loading prefabs from Resources paths and cloning them under parent
 * transforms that the factory looks up by name in the scene. Instance creates the factory on first
 * use and rebuilds it when its cached canvas has been destroyed, so a new scene gets fresh
 * parents. Static methods create panels under the canvas and return them hidden. Instance methods
 * return or just place widgets under the battle panel, the left or right slice, or a parent the
 * caller passes. Every call makes a new clone, so calling a method twice yields two widgets.
 */
using UnityEngine;

//生成UI组件的工厂
public class UIWidgetFactory
{

    #region BattlePanel

    /// <summary>
    /// Paths are relative to a Resources folder and omit the file extension, as Resources.Load
    /// expects.
    /// </summary>
    private const string prefabPath_TopWidget = "Prefabs/UI/Battle/TopWidget/TopWidget";

    /// <summary>
    /// Both base health bars are created together by CreateBaseHP.
    /// </summary>
    private const string prefabPath_redBaseHp = "Prefabs/UI/Battle/TopWidget/RedBaseHP";
    private const string prefabPath_blueBaseHp = "Prefabs/UI/Battle/TopWidget/BlueBaseHP";

    private const string prefabPath_records = "Prefabs/UI/Battle/TopWidget/Scores";

    //左侧Hp-器械
    private const string prefabPath_Identifier = "Prefabs/UI/Battle/LeftSideWidgets/RobotIdentifierWidget";
    /// <summary>
    /// The left-side prefabs below are placed under LeftSlice.
    /// </summary>
    private const string prefabPath_HPAndOtherDataWidget = "Prefabs/UI/Battle/LeftSideWidgets/RbDataInfoWidget";
    private const string prefabPath_LevelCycle = "Prefabs/UI/Battle/LeftSideWidgets/RobotLevelWidget";
    private const string prefabPath_ModleOfflineBox = "Prefabs/UI/Battle/LeftSideWidgets/WarningWidget";
    private const string prefabPath_StatusLight = "Prefabs/UI/Battle/LeftSideWidgets/ConnectStatusWidget";
    private const string prefabPath_SupplyBullets = "Prefabs/UI/Battle/LeftSideWidgets/SupplyBulletsShow";
    private const string prefabPath_shootnum = "Prefabs/UI/Battle/LeftSideWidgets/bullet_num";

    //右侧地图
    private const string prefabPath_map = "Prefabs/UI/Battle/RightWidget/Mapp";

    /// <summary>
    /// The hit hint is parented to a transform the caller supplies.
    /// </summary>
    private const string prefabPath_hitHint = "Prefabs/UI/Battle/MiddlePopup/HitHintWidget";

    private const string prefabPath_message = "Prefabs/UI/Battle/MessageWidget/MessageWidget";
    private const string prefabPath_popupWidget = "Prefabs/UI/Battle/MiddlePopup/MiddlePopupWidget";
    private const string prefabPath_overLimit = "Prefabs/UI/Battle/MiddlePopup/OverLimitHint";
    private const string prefabPath_buffWidget = "Prefabs/UI/Battle/MiddlePopup/BuffWidget";
    private const string prefabPath_lowBloodAlarm = "Prefabs/UI/Battle/MiddlePopup/LowBloodAlarmWidget";//低血量警告提示
    /// <summary>
    /// The overheat mask, like the reviving box, takes its parent from the caller.
    /// </summary>
    private const string prefabPath_overHeatMask = "Prefabs/UI/Masks/MaskOverHeat";
    /// <summary>
    /// These four panels are created by the static methods under the canvas.
    /// </summary>
    private const string prefabPath_TabPanel = "Prefabs/UI/TabPanel/TabPanel";
    private const string prefabPath_SetModulePanel = "Prefabs/UI/SetModulePanel/SetModulePanel";
    private const string prefabPath_HelpPanel = "Prefabs/UI/ResultPrefab/HelpPanel";
    private const string prefabPath_SuppyPanal = "Prefabs/UI/Supply/SupplyWidget";

    //死亡提示界面
    private const string prefabPath_DeathWidget = "Prefabs/UI/Battle/DeathWidget/DeathWidget";

    //复活界面
    private const string prefabPath_RelivingBox = "Prefabs/UI/RobotRelivingWidget/ReLivingWidget";
    /// <summary>
    /// The airplane, shoot and bottom health widgets go under the battle panel.
    /// </summary>
    private const string prefabPath_AirplaneWidget = "Prefabs/UI/Battle/AirplaneWidget/AirplaneWidget";
    private const string prefabPath_ShootWidget = "Prefabs/UI/Battle/ShootWidget/ShootWidget";
    private const string prefabPath_HpWidget = "Prefabs/UI/Battle/BottomHPWidget/BottomHPWidget";
    #endregion

    #region WarningPanel

    /// <summary>
    /// The freeze panel is placed directly under the canvas instead of under the battle panel.
    /// </summary>
    private const string prefabPath_FreezePanel = "Prefabs/UI/WarningPanel/FreezePanel";

    #endregion



    /// <summary>
    /// Parents are cached once per factory; all four must exist as active objects when the factory
    /// is built.
    /// </summary>
    private Transform m_canvas;
    //战斗界面相关的组件的父节点
    private Transform m_battlePanelWigets;
    private Transform m_leftSlice;
    private Transform m_rightSlice;

    private UIWidgetFactory()
    {
        // GameObject.Find only sees active objects; if any name is missing, reading transform
        // throws NullReferenceException and no factory is created.
        m_canvas = GameObject.Find("Canvas").transform;
        m_battlePanelWigets = GameObject.Find("BattlePanelWigets").transform;
        m_leftSlice = GameObject.Find("LeftSlice").transform;
        m_rightSlice = GameObject.Find("RightSlice").transform;
    }

    /// <summary>
    /// Created lazily, and again once the scene that held the cached transforms is gone.
    /// </summary>
    private static UIWidgetFactory m_instance;

    public static UIWidgetFactory Instance
    {
        get
        {
            // Unity's overloaded == treats a destroyed Transform as null, which is how a scene
            // change is detected here.
            if (m_instance == null || m_instance.m_canvas == null)
            {
                m_instance = new UIWidgetFactory();
            }
            return m_instance;
        }
    }

    #region static方法 用于直接创建不需要后续处理的组件

    public static GameObject CreateTabPanel()
    {
        // If the path does not resolve, Resources.Load returns null and Instantiate throws
        // ArgumentException.
        GameObject obj = (GameObject)Resources.Load(prefabPath_TabPanel);//加载预制体
        // Going through Instance makes sure the canvas is current even from a static method; false
        // keeps the prefab's local layout relative to the parent instead of its world position.
        GameObject go = GameObject.Instantiate(obj, Instance.m_canvas, false);
        // Returned inactive so the caller decides when to show it.
        go.SetActive(false);
        return go;
    }
    public static GameObject CreateHelpPanel()
    {
        GameObject obj = (GameObject)Resources.Load(prefabPath_HelpPanel);//加载预制体
        GameObject go = GameObject.Instantiate(obj, Instance.m_canvas, false);
        go.SetActive(false);
        return go;
    }
    public static GameObject CreateSuppyPanel()
    {
        GameObject obj = (GameObject)Resources.Load(prefabPath_SuppyPanal);//加载预制体

        GameObject go = GameObject.Instantiate(obj, Instance.m_canvas, false);
        go.SetActive(false);
        return go;
    }

    public static GameObject CreateSetModulePanel()
    {
        GameObject obj = (GameObject)Resources.Load(prefabPath_SetModulePanel);//加载预制体
        GameObject go = GameObject.Instantiate(obj, Instance.m_canvas, false);
        go.SetActive(false);
        return go;
    }

    #endregion

    //顶部
    public GameObject CreateTopWidget()
    {
        GameObject obj = (GameObject)Resources.Load(prefabPath_TopWidget);//加载预制体
        // The top bar is returned so the caller can keep a handle to it.
        return GameObject.Instantiate(obj, m_battlePanelWigets, false);
    }

    //血量条
    public void CreateBaseHP()
    {
        GameObject redPrefab = (GameObject)Resources.Load(prefabPath_redBaseHp);
        GameObject bluePrefab = (GameObject)Resources.Load(prefabPath_blueBaseHp);//加载预制体
        // Red is instantiated first, so it sits before blue among the battle panel's children and
        // draws beneath it.
        GameObject.Instantiate(redPrefab, m_battlePanelWigets, false);
        GameObject.Instantiate(bluePrefab, m_battlePanelWigets, false);
    }

    public void CreatScores()
    {
        GameObject obj = (GameObject)Resources.Load(prefabPath_records);
        // The clone is not returned, so callers that need it must find it in the hierarchy.
        GameObject.Instantiate(obj, m_battlePanelWigets, false);
    }
    //左侧
    public GameObject CreateHPAndOtherDataWidgets()
    {
        GameObject obj = (GameObject)Resources.Load(prefabPath_HPAndOtherDataWidget);//加载预制体
        // Each left-side widget is appended as the last child of LeftSlice, so creation order sets
        // their order there.
        return GameObject.Instantiate(obj, m_leftSlice, false);
    }

    public GameObject CreateIdentifierWidget()
    {
        GameObject obj = (GameObject)Resources.Load(prefabPath_Identifier);//加载预制体
        return GameObject.Instantiate(obj, m_leftSlice, false);
    }

    public GameObject CreateWaningWidget()
    {
        GameObject obj = (GameObject)Resources.Load(prefabPath_ModleOfflineBox);//加载预制体
        return GameObject.Instantiate(obj, m_leftSlice, false);
    }

    public GameObject CreateStatusLight()
    {
        GameObject obj = (GameObject)Resources.Load(prefabPath_StatusLight);//加载预制体
        return GameObject.Instantiate(obj, m_leftSlice, false);
    }

    public GameObject CreateSupplyBulletsShow()
    {
        GameObject obj = (GameObject)Resources.Load(prefabPath_SupplyBullets);//加载预制体
        return GameObject.Instantiate(obj, m_leftSlice, false);
    }

    public GameObject CreatBulletNum()
    {
        GameObject obj = (GameObject)Resources.Load(prefabPath_shootnum);//加载预制体
        return GameObject.Instantiate(obj, m_leftSlice, false);
    }

    public GameObject CreateLevelCircle()
    {
        GameObject obj = (GameObject)Resources.Load(prefabPath_LevelCycle);//加载预制体
        return GameObject.Instantiate(obj, m_leftSlice, false);
    }

    //中间
    public GameObject CreatMap()
    {
        GameObject obj = (GameObject)Resources.Load(prefabPath_map);//加载预制体
        // The map is the only widget placed under RightSlice.
        return GameObject.Instantiate(obj, m_rightSlice, false);
    }

    /// <summary>
    /// 弹出命中提示
    /// </summary>
    public GameObject CreatHitHint(Transform _transform)
    {
        GameObject obj = (GameObject)Resources.Load(prefabPath_hitHint);//加载预制体
        // The parent is the caller's transform, so the hint follows that object rather than the
        // battle panel.
        return GameObject.Instantiate(obj, _transform, false);
    }


    public GameObject CreatMessageWidget()
    {
        GameObject obj = (GameObject)Resources.Load(prefabPath_message);//加载预制体
        // Popup and message widgets are appended to the battle panel, so the one created last
        // draws on top of earlier siblings.
        return GameObject.Instantiate(obj, m_battlePanelWigets, false);
    }

    public GameObject CreatPopupWidget()
    {
        GameObject obj = (GameObject)Resources.Load(prefabPath_popupWidget);//加载预制体
        return GameObject.Instantiate(obj, m_battlePanelWigets, false);
    }

    public GameObject CreatBuffWidget()
    {
        GameObject obj = (GameObject)Resources.Load(prefabPath_buffWidget);//加载预制体
        return GameObject.Instantiate(obj, m_battlePanelWigets, false);
    }

    public GameObject CreatOverLimitWidget()
    {
        GameObject obj = (GameObject)Resources.Load(prefabPath_overLimit);//加载预制体
        return GameObject.Instantiate(obj, m_battlePanelWigets, false);
    }

    //复活界面
    public GameObject CreateRelivingBox(Transform parent)
    {
        GameObject obj = (GameObject)Resources.Load(prefabPath_RelivingBox);//加载预制体
        // Parented to whatever transform the caller passes, not to a cached slice.
        return GameObject.Instantiate(obj, parent, false);
    }

    //过热提示
    public GameObject CreateOverHeatMask(Transform parent)
    {
        GameObject obj = (GameObject)Resources.Load(prefabPath_overHeatMask);//加载预制体
        return GameObject.Instantiate(obj, parent, false);
    }
    //死亡提示
    public GameObject CreatDeathWidget()
    {
        GameObject obj = (GameObject)Resources.Load(prefabPath_DeathWidget);//加载预制体
        // Unlike the static panels, this widget is not hidden on creation and keeps whatever
        // active state the prefab has.
        return GameObject.Instantiate(obj, m_battlePanelWigets, false);
    }
    //空中机器人界面
    public GameObject CreatAirplaneWidget()
    {
        GameObject obj = (GameObject)Resources.Load(prefabPath_AirplaneWidget);//加载预制体
        return GameObject.Instantiate(obj, m_battlePanelWigets, false);
    }
    //射击界面
    public GameObject CreatShootWidget()
    {
        GameObject obj = (GameObject)Resources.Load(prefabPath_ShootWidget);//加载预制体
        return GameObject.Instantiate(obj, m_battlePanelWigets, false);
    }
    public GameObject CreatHpWidget()
    {
        GameObject obj = (GameObject)Resources.Load(prefabPath_HpWidget);//加载预制体
        return GameObject.Instantiate(obj, m_battlePanelWigets, false);
    }
    //冻结界面
    public GameObject CreateFreezePanel()
    {
        GameObject obj = (GameObject)Resources.Load(prefabPath_FreezePanel);//加载预制体
        // Goes straight under the canvas, outside the battle panel container.
        return GameObject.Instantiate(obj, m_canvas, false);
    }
}
