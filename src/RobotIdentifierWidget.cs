/*
 * Draws the local robot's badge: number, type label and icon, level pips, experience bar and a
 * low-credit warning. All of these are swapped for an offline label while the robot is
 * disconnected. Update polls the data manager each frame. ID and type are cached and redrawn only
 * on change, while level, experience, warning and visibility are rewritten every frame. Order
 * matters: the ID cached by UpdateId indexes robotsData for level and connection state, and
 * UpdateIsHasLevel runs after UpdateLevel so it can blank the pips again.
 */
using UnityEngine;

public class RobotIdentifierWidget : MonoBehaviour
{
    //--comment： 图标编号，类型是对应的内容， 血条
    //-- comment: 编辑器的属性
    public UISprite icon;

	[TranslateText]
	public UILabel id;
    public UISprite idBG;

    [TranslateText]
	public UILabel type;

    public UILabel offline;

    public UISprite warning;
    public UISprite level_1;
    public UISprite level_2;
    public UISprite level_3;

    public UISprite xp;
    public UISprite xpBG;//经验条
    public UISprite xpslider;//经验进度

    //-- 其他公有对象引用
    private ClientDataManager m_data;

    //-- 属性
    private byte m_id;
    private byte m_type;
    private byte m_level;
    private int m_warningCredit;


    //--comment: 脚本入口函数s
    // Use this for initialization
    void Start() 
    {
        m_data = ClientDataManager.Instance;

        warning.gameObject.AddComponent<WarningCreditLowWidget>();
    }

    // Update is called once per frame
    void Update() 
    {
		UpdateId ();
		UpdateType ();
		UpdateLevel ();
		UpdateExpbar ();
		UpdateWarning ();
        UpdateIsHasLevel();
        UpdateRobotUIState();
    }

    private void UpdateId()
    {
        if (this.m_id != this.m_data.rdata.robotID)
        {
            this.m_id = m_data.rdata.robotID;

            //-- 红色编号
            if (this.m_id >= 1 && this.m_id <= 8)
            {
                this.id.text = m_id + string.Empty;
                this.idBG.spriteName = "color_red";
            }

            //-- 蓝色编号
            if (this.m_id >= 11 && this.m_id <= 18)
            {
                this.id.text = ((this.m_id - 10)) + string.Empty;
                this.idBG.spriteName = "color_blue";
            }
        }
    }

    private void UpdateType()
    {
        if (this.m_type != this.m_data.rdata.robotType)
        {
            this.m_type = m_data.rdata.robotType;

            // Types 1, 2, 3 and 5 each set a localised label and a team-coloured icon, and any
            // other type changes neither. A team ID other than 1 or 2 changes the label but not
            // the icon.
            switch (m_type) 
            {
            case 2:
	            this.type.text = LanguageManager.GetString("英雄");

	            if(m_data.ClientTeamID == 1)
	            {
		            this.icon.spriteName = "robot_hero_red";
	            } 

	            if(m_data.ClientTeamID == 2)
	            {
		            this.icon.spriteName = "robot_hero_blue";
	            }

                break;

            case 1:
	            this.type.text = LanguageManager.GetString("步兵");
	            if(m_data.ClientTeamID == 1)
	            {
		            this.icon.spriteName = "robot_infantry_red";
	            } 
	            if(m_data.ClientTeamID == 2)
	            {
		            this.icon.spriteName = "robot_infantry_blue";
	            }
                break;
            case 3:
	            this.type.text = LanguageManager.GetString("工程");
	            if(m_data.ClientTeamID == 1)
	            {
		            this.icon.spriteName = "robot_sapper_red";
	            }
	            if(m_data.ClientTeamID == 2)
	            {
		            this.icon.spriteName = "robot_sapper_blue";
	            }
                break;
            case 5:
	            this.type.text = LanguageManager.GetString("空中");
	            if(m_data.ClientTeamID == 1)
	            {
		            this.icon.spriteName = "robot_airplane_red";
	            }
	            if(m_data.ClientTeamID == 2)
	            {
		            this.icon.spriteName = "robot_airplane_blue";
	            }
                break;
            }
        }
    }

    private void UpdateLevel()
    {
        // Level is read from the per-robot table by the cached ID, so UpdateId must run first each
        // frame.
        this.m_level = m_data.robotsData[ this.m_id ].level;

        // Level n fills the first n pips with the same sprite and clears the rest. Any other level
        // leaves the pips as they were.
        if (this.m_level == 1)
        {
            this.level_1.spriteName = "robot_level_1";
            this.level_2.spriteName = string.Empty;
            this.level_3.spriteName = string.Empty;
        }
        else if (this.m_level == 2)
        {
            this.level_1.spriteName = "robot_level_1";
            this.level_2.spriteName = "robot_level_1";
            this.level_3.spriteName = string.Empty;
        }
        else if (this.m_level == 3)
        {
            this.level_1.spriteName = "robot_level_1";
            this.level_2.spriteName = "robot_level_1";
            this.level_3.spriteName = "robot_level_1";
        }
    }

    private void UpdateExpbar()
    {
        // The slider is filled only once the robot has a level; at level 0 it keeps its last
        // value.
        if (this.m_data.rdata.level != 0)
        {
            this.xpslider.fillAmount = this.m_data.rdata.exp / this.m_data.rdata.levelUpExp;
        }
    }

    private void UpdateWarning()
    {
        this.m_warningCredit = m_data.rdata.warningCredit;

        // Credit 1–2 shows red and 3–5 yellow. Zero, negative values and anything above 5 clear
        // the icon.
        if (m_warningCredit <= 2 && m_warningCredit > 0)
        {
            warning.spriteName = "warning_red";
        }
        else if (m_warningCredit <= 5 && m_warningCredit > 2)
        {
            warning.spriteName = "warning_yellow";
        }
        else
        {
            warning.spriteName = string.Empty;
        }
    }

    private void UpdateIsHasLevel()
    {
        // Only types 1 and 2 get the experience bar. For all other types the pips drawn by
        // UpdateLevel are blanked again every frame.
        if (m_type == 1 || m_type == 2)
        {
            this.xp.spriteName = "robot_xp";
            this.xpBG.spriteName = "exp_gray";
            this.xpslider.spriteName = "exp";
        }
        else
        {
            this.xp.spriteName = string.Empty;
            this.xpBG.spriteName = string.Empty;
            this.level_1.spriteName = string.Empty;
            this.level_2.spriteName = string.Empty;
            this.level_3.spriteName = string.Empty;
            this.xpslider.spriteName = string.Empty;
        }
    }

    private void UpdateRobotUIState()
    {
		// When offline, every badge part is hidden and only the offline label shows; when online
		// it is the reverse. These flags are rewritten every frame.
		if (!this.m_data.robotsData [m_id].robotStatus.connState)
        {
            icon.gameObject.SetActive(false);
            id.gameObject.SetActive(false);
            type.gameObject.SetActive(false);
            warning.gameObject.SetActive(false);
            level_1.gameObject.SetActive(false);
            level_2.gameObject.SetActive(false);
            level_3.gameObject.SetActive(false);
            xp.gameObject.SetActive(false);
            xpBG.gameObject.SetActive(false);
            xpslider.gameObject.SetActive(false);
            idBG.gameObject.SetActive(false);

            offline.gameObject.SetActive(true);
        }
        else
        {
            icon.gameObject.SetActive(true);
            id.gameObject.SetActive(true);
            type.gameObject.SetActive(true);
            warning.gameObject.SetActive(true);
            level_1.gameObject.SetActive(true);
            level_2.gameObject.SetActive(true);
            level_3.gameObject.SetActive(true);
            xp.gameObject.SetActive(true);
            xpBG.gameObject.SetActive(true);
            xpslider.gameObject.SetActive(true);
            idBG.gameObject.SetActive(true);

            offline.gameObject.SetActive(false);
        }
    }

    public Vector3 level1Pos;
    public Vector3[] level2Pos;
    public Vector3[] level3Pos;
}
