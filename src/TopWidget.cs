/*
 * Builds and drives the top-bar status slots for five robots per team. TopWidget spawns the slots
 * into two grids at startup and hands each its robot id; each RedHeadShootInfo slot then polls
 * ClientDataManager every frame and redraws health bar, low-health blink, head colour and sprite,
 * level badge, foul-ban icon, revive countdown and type label for its id. Slots cache the last
 * values seen so most redraws happen only on change. Ids below 10 count as red and larger ids as
 * blue, shown as the id minus 10.
 */
using UnityEngine;
using DG.Tweening;

/// <summary>
/// 保存所有机器人的底部血槽信息指挥中心里面的UI相关。
/// </summary>
public class TopWidget : MonoBehaviour {
    public GameObject prefab_redInfo;
    public GameObject prefab_blueInfo;

    public Transform grid_red;
    public Transform grid_blue;

    [HideInInspector]
    public GameObject[] arr_red = null;  // 预制体数组
    [HideInInspector]
    public GameObject[] arr_blue = null;// 预制体数组

    /// <summary>
    /// Set in Awake; with more than one TopWidget alive, the last one to wake is returned.
    /// </summary>
    private static TopWidget m_instance = null;
    public static TopWidget Instance {
        get { return m_instance; }
    }
    void Awake()
    {
        m_instance = this;
    }
    // Use this for initialization
    void Start () {
        //注意每次创建实体时UIGrid会做出变化关闭UIGrid的自动适应机制
        arr_red = new GameObject[5];
        arr_blue = new GameObject[5];
        // Red slots get ids 5 down to 1 and blue slots 11 up to 15, so red reads 5,4,3,2,1 in grid
        // order and blue 1 to 5; each id is set right after Instantiate, before the slot's Start
        // runs.
        for (int i = 0; i < 5; ++i)
        {
            arr_red[i] = Instantiate(prefab_redInfo, grid_red, false);
            arr_red[i].GetComponent<RedHeadShootInfo>().SetSlotBaseInfo(5 - i);

            arr_blue[i] = Instantiate(prefab_blueInfo, grid_blue, false);
            arr_blue[i].GetComponent<BlueHeadShootInfo>().SetSlotBaseInfo(11 + i);
        }
        // Grids are enabled only once all ten slots exist, so each lays out the full set.
        grid_red.GetComponent<UIGrid>().enabled = true;
        grid_blue.GetComponent<UIGrid>().enabled = true;
    }
}


/// <summary>
/// Red头像信息保存
/// </summary>
public class RedHeadShootInfo : MonoBehaviour
{
    public UILabel robotId = null; // 机甲Id
    public UISprite robotHP = null;// 机甲血量
    public UISprite robotHPGB = null;// 血条底框
    public UISprite robotBG = null;// 机甲头像
    public UISprite robotBan = null;// 机甲犯规禁赛
	public UILabel robotRebornTime = null; // 机甲死亡倒计时
    public UISprite robotHPLow = null;//血量低于百分之二十的四方框报警
	public Transform transform_level = null;// 机甲升级信息
    public UILabel robotTypeLabel;

    public UIAtlas grayAtlas = null;
    public UIAtlas redAtlas = null;
    public UIAtlas blueAtlas = null;
    public UIAtlas otherAtlas = null;
    public UIAtlas ZJSAtlas = null;

	public GameObject prefab_level1 = null;
	public GameObject prefab_level2 = null;
	public GameObject prefab_level3 = null;

	private GameObject level = null;

    /// <summary>
    /// Cached health values; UpdateHP redraws only when either differs from the manager, and
    /// UpdateFrame reads cur_hp.
    /// </summary>
    int cur_hp = -1;
    int fix_hp = -1;
    //闪烁相关
    private bool bBlink = false;
    /// <summary>
    /// Paired with bBlink, which records whether the looping fade is running so LowHpBlink starts
    /// it once rather than every frame.
    /// </summary>
    private float hpPercent = 0f;

    ClientDataManager m_data = null;

    byte m_level = 0;
    int robotid;
    int robotType = 0;

    private float remaindReviveTime = 0f;

    Tween hpTween;
    /// <summary>
    /// 设置slot基础信息
    /// </summary>
    /// <param name="_robotid"></param>
    public void SetSlotBaseInfo(int _robotid)
    {
        // Ids below 10 show as-is and larger ids drop 10, so 13 shows as 3; must be called before
        // Update, since every per-frame method indexes robotsData with robotid.
        robotid = _robotid;
        if (robotid < 10)
            robotId.text = "" + robotid;
        else
            robotId.text = "" + (robotid - 10);
    }

    void Start()
    {
        m_data = ClientDataManager.Instance;
        robotRebornTime.text = string.Empty;
        robotHPLow.color = new Color(1, 1, 1, 0);
    }
    // Update is called once per frame
    void Update()
    {
        // UpdateHP runs before UpdateFrame because UpdateFrame greys the head from the cur_hp
        // value UpdateHP has just cached.
        UpdateHP();
        UpdateFrame();
        UpdateLevel();
        UpdateTureHeathImage();
        UpdateShowCountDown();
        LowHpBlink();
        UpdateHead();

        UpdateRobotType();
    }

    void OnDestroy()
    {
        // The low-HP blink loops for good; it ends with the slot.
        if (hpTween != null)
        {
            hpTween.Kill();
            hpTween = null;
        }
    }

    private void UpdateRobotType()
    {
        // The cache starts at 0; types other than 1, 2 and 3 are cached but leave the label text
        // unchanged.
        if (robotType != m_data.robotsData[robotid].robotType)
        {
            robotType = m_data.robotsData[robotid].robotType;
            switch (robotType)
            {
                case 1:
                    robotTypeLabel.text = LanguageManager.GetString("步兵");
                    break;
                case 2:
                    robotTypeLabel.text = LanguageManager.GetString("英雄");
                    break;
                case 3:
                    robotTypeLabel.text = LanguageManager.GetString("工程");
                    break;
            }
        }
    }

    private void LowHpBlink()
    {
        // Zero max or zero current health hides the warning and stops any blink, which also keeps
        // the division below away from zero.
        if (m_data.robotsData[robotid].fixHP == 0||
            m_data.robotsData[robotid].curHP == 0)
        {
            robotHPLow.color = new Color(1, 1, 1, 0);
            if (hpTween != null)
			{
            	hpTween.Kill(false);
	            hpTween = null;
			}
            bBlink = false;
            return;
        }
        hpPercent = (float)m_data.robotsData[robotid].curHP / (float)m_data.robotsData[robotid].fixHP;
        // Starts at 20% or less, e.g. 30 of 200 gives 0.15; any earlier tween is killed so only
        // one loop runs.
        if (!bBlink && hpPercent <= 0.2f && hpPercent > 0)
        {
            bBlink = true;
            robotHPLow.color = new Color(1, 1, 1, 1);
            if (hpTween != null)
			{
            	hpTween.Kill(false);
            	hpTween = null;
			}

            // A loop count of -1 repeats in Yoyo mode until killed here or in OnDestroy.
            hpTween = robotHPLow.DoFade(0.3f, 1f).SetLoops(-1, LoopType.Yoyo);
        }
        else if (bBlink)
        {
			// Once blinking, it stops when health rises above 20%, e.g. 50 of 200 gives 0.25.
			if (hpPercent < 0 || hpPercent > 0.2f)
			{
				robotHPLow.color = new Color(1, 1, 1, 0);
				if (hpTween != null)
				{
					hpTween.Kill(false);
					hpTween = null;
				}
				bBlink = false;
			}
        }
    }

    private void UpdateShowCountDown()
    {
        // The countdown shows only in the dead sub-state; negative times clamp to 0 and the rest
        // round up, so 2.1 seconds shows 3.
        if (m_data.robotsData[robotid].robotStatus.deathSubState == ProtoDef.RobotDeathSubState.RDS_DEAD)//倒计时
        {
            robotRebornTime.gameObject.SetActive(true);
            if (remaindReviveTime != m_data.robotsData[robotid].remaindReviveTime)
            {
                remaindReviveTime = m_data.robotsData[robotid].remaindReviveTime;
            }
            if (remaindReviveTime <= 0)
                remaindReviveTime = 0f;
            robotRebornTime.text = Mathf.Ceil(remaindReviveTime).ToString();

        }
        else
        {
            robotRebornTime.gameObject.SetActive(false);
        }
    }


    //更新血量
    private void UpdateHP()
    {
        // Offline robot or client not logged in: empty bar, and cur_hp set to 0 so the head greys
        // and the cache forces a redraw when data returns with nonzero health.
        if (!m_data.robotsData[robotid].robotStatus.connState ||
            m_data.LoginStatus != 1)
        {
            cur_hp = 0;
            robotHP.fillAmount = 0;
            return;
        }
        // Skips the work when health and max are unchanged.
        if (cur_hp == m_data.robotsData[robotid].curHP && fix_hp == m_data.robotsData[robotid].fixHP)//如果没变
        {
            return;
        }
        cur_hp = m_data.robotsData[robotid].curHP;
        fix_hp = m_data.robotsData[robotid].fixHP;
        // Zero current or zero max gives an empty bar; otherwise 150 of 300 gives 0.5.
        if (cur_hp == 0 || m_data.robotsData[robotid].fixHP == 0)
        {
            robotHP.fillAmount = 0;
        }
        else
        {
            robotHP.fillAmount = (float)cur_hp / (float)m_data.robotsData[robotid].fixHP;
        }
        // Robot type 5 always shows an empty bar, whatever its health.
        if (m_data.robotsData[robotid].robotType == 5)
        {
            robotHP.fillAmount = 0;
        }
    }
   

    void UpdateFrame()
    {
        // Grey head when offline or when the cached health is 0, white otherwise.
        if (!m_data.robotsData[robotid].robotStatus.connState ||
            m_data.LoginStatus != 1)
        {
            robotBG.color = Color.gray;
        }
        else if (cur_hp == 0) {
            robotBG.color = Color.gray;
        }
        else
        {
            robotBG.color = Color.white;
        }
    }

    //显示等级
    void UpdateLevel()
    {
        if (!m_data.robotsData[robotid].robotStatus.connState ||
            m_data.LoginStatus != 1)
        {
            if (level != null)
            {
                Destroy(level);
            }
            // Resetting m_level to 0 makes the badge rebuild once the robot reconnects with a
            // level.
            m_level = 0;
            return;
        }
        if (m_level == m_data.robotsData[robotid].level)
        {
            return;
        }
        m_level = m_data.robotsData[robotid].level;
        if (level != null)
        {
            Destroy(level);
        }
        // Levels 1 to 3 each have a badge prefab; any other level leaves no badge after the old
        // one is destroyed.
        switch (m_level)
        {
            case 1:
                level = Instantiate(prefab_level1, transform_level, false);
                break;
            case 2:
                level = Instantiate(prefab_level2, transform_level, false);
                break;
            case 3:
                level = Instantiate(prefab_level3, transform_level, false);
                break;
        }
    }

    void UpdateTureHeathImage()
    {
        // The ban icon shows only for a logged-in, connected, joined robot that is not alive and
        // is in the fouling sub-state; every other case hides it.
        if (m_data.LoginStatus != 1 ||
            !m_data.robotsData[robotid].robotStatus.connState ||
            !m_data.robotsData[robotid].robotStatus.joinState)
        {
            if (robotBan != null)
            {
                robotBan.gameObject.SetActive(false);
            }
            return;
        }

        if (!m_data.robotsData[robotid].robotStatus.survivalState)
        {
            if (m_data.robotsData[robotid].robotStatus.deathSubState == ProtoDef.RobotDeathSubState.RDS_FOULING)//犯规出局
            {
                if (robotBan != null)
                {
                    robotBan.gameObject.SetActive(true);
                }
            }
            else
            {
                if (robotBan != null)
                {
                    robotBan.gameObject.SetActive(false);
                }
            }
        }
        else
        {
            if (robotBan != null)
            {
                robotBan.gameObject.SetActive(false);
            }
        }
    }

    
    //显示机器人类型
    void UpdateHead()
    {
        if (!m_data.robotsData[robotid].robotStatus.connState ||
            m_data.LoginStatus != 1)
        {
            // Offline robots of either team show the red background sprite.
            robotBG.atlas = ZJSAtlas;
            robotBG.spriteName = "robot_head_red_bg" ;
            return;
        }
        if (robotid < 10)
        {
            //红色图片
            robotBG.atlas = ZJSAtlas;
            // Types other than hero, infantry and engineer keep whatever sprite name was last set.
            switch (m_data.robotsData[robotid].robotType)
            {
                case ProtoDef.RobotType.ROBOT_HERO:
                    robotBG.spriteName = "robot_head_red_hero";
                    break;
                case ProtoDef.RobotType.ROBOT_INFANTRY:
                    robotBG.spriteName = "robot_head_red_infantry";
                    break;
                case ProtoDef.RobotType.ROBOT_ENGINEER:
                    robotBG.spriteName = "robot_head_red_sapper";
                    break;
            }
        }
        else
        {
            robotBG.atlas = ZJSAtlas;
            switch (m_data.robotsData[robotid].robotType)
            {
               case ProtoDef.RobotType.ROBOT_HERO:
                    robotBG.spriteName = "robot_head_blue_hero";
                    break;
                case ProtoDef.RobotType.ROBOT_INFANTRY:
                    robotBG.spriteName = "robot_head_blue_infantry";
                    break;
                case ProtoDef.RobotType.ROBOT_ENGINEER:
                    robotBG.spriteName = "robot_head_blue_sapper";
                    break;
            }
        }
    }
}
