/*
 * Draws one robot's row on the validation panel. Start takes the robot's final and max health from
 * the result data and sets head sprite, state text and frame colour once; Update then counts the
 * shown health up from 0 to the final value over about one second. SetSlotBaseInfo must set the id
 * before Start, since every method indexes result and live data with it.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ValidateRobotInfo : MonoBehaviour {

    public UILabel txt_robotName;
    public UILabel txt_robotHP;

    [TranslateText]
    public UILabel txt_robotState;

    public UISprite img_robotHead;
    public UISprite img_robothpSlider;
    public UISprite img_robothpBg;
    public UISprite img_robotBan;
    public UISprite img_robotFrame;

    ClientDataManager m_data = null;

    /// <summary>
    /// m_robotCurHP is the target from the result, m_curHP the value shown so far, and m_time the
    /// seconds since the count-up began.
    /// </summary>
    int m_robotCurHP = 0;//最终血量
    int m_robotFixHP = 0;//固定血量
    int m_curHP = 0;//当前血量
    float m_time = 0;

    public int robotid;

    public UIAtlas ZJSAtlas = null;

    void Start()
    {
        m_data = ClientDataManager.Instance;
        if (img_robotBan != null)
        {
            img_robotBan.gameObject.SetActive(false);
        }
        m_robotCurHP = m_data.ResultInfo.RobotsInfo[robotid].CurHP;
        m_robotFixHP = m_data.ResultInfo.RobotsInfo[robotid].MaxHP;
        SetRobotHead();
        SetRobotState();
        SetRobotFrame();
    }
    // Update is called once per frame
    void Update () {
        // Type 5 rows show no health at all.
        if (m_data.robotsData[robotid].robotType != 5)
        {
            RobotHPAnimation();
        }
        else
        {
            img_robothpSlider.fillAmount = 0;
            txt_robotHP.text = "-/-";
        }
    }
    void RobotHPAnimation()
    {
        if (m_data.LoginStatus != 1)
        {
            return;
        }
        // For a robot that is not alive the bar empties; ids 8 and 18 then fall through to the
        // count-up, while other robots stop here.
        if (!m_data.robotsData[robotid].robotStatus.survivalState)
        {
            if (robotid == 8 || robotid == 18)//基地
            {
                img_robothpSlider.fillAmount = 0;
                txt_robotHP.text = m_curHP + "/" + m_robotFixHP;
            }
            else//其他车
            {
                  img_robothpSlider.fillAmount = 0;
                  txt_robotHP.text = m_curHP + "/" + m_robotFixHP;
                  return;
            }

        }
        if (!m_data.ResultInfo.RobotsInfo[robotid].isConnected)
        {
            return;
        }
        // Stops once the shown value reaches the target; a target of 0 never animates because
        // m_curHP starts at 0.
        if (m_curHP == m_robotCurHP)
        {
            return;
        }
        m_time += Time.deltaTime;
        // Lerp clamps time to 1, so with a target of 400 the value is 200 after half a second and
        // 400 from one second on; the int cast truncates.
        m_curHP = (int)Mathf.Lerp(0, m_robotCurHP, m_time);
        if (m_curHP > m_robotCurHP)
        {
            m_curHP = m_robotCurHP;
        }
        if (txt_robotHP != null)
        {
            txt_robotHP.text = m_curHP + "/" + m_robotFixHP;
        }
        // Zero values give an empty bar instead of a division; 200 of 400 fills half.
        if (m_curHP == 0 || m_robotFixHP == 0)
        {
            img_robothpSlider.fillAmount = 0;
        }
        else
        {
            float per = (float)m_curHP / (float)m_robotFixHP;
            img_robothpSlider.fillAmount = per;
        }
    }

    /// <summary>
    /// 设置slot基础信息
    /// </summary>
    /// <param name="_robotid"></param>
    public void SetSlotBaseInfo(int _robotid)
    {
        robotid = _robotid;
        if (txt_robotName == null)
            return;
        // Red ids show as R plus the id, blue as B plus the id minus 10, so 12 gives "B2".
        if (robotid < 10)
            txt_robotName.text = "R" + robotid;
        else
            txt_robotName.text = "B" + (robotid - 10);
    }

    void SetRobotHead()
    {
        if (img_robotHead == null)
            return;
        if (!m_data.robotsData[robotid].robotStatus.connState ||
            m_data.LoginStatus != 1)
        {
            img_robotHead.spriteName = "No_connection";
            return;
        }
        // A robot at zero live health is greyed and keeps its prefab sprite, since the method
        // returns before the sprite name is set.
        if (m_data.robotsData[robotid].curHP == 0)
        {
            img_robotHead.color = Color.gray;
            return;
        }
        else
        {
            img_robotHead.color = Color.white;
        }
        int id = robotid;

        img_robotHead.atlas = ZJSAtlas;
        if (robotid < 10)
        {
            img_robotHead.spriteName = "kill_red" + id;
        }
        else
        {
            // Blue sprites use the id minus 10, so 13 uses kill_blue3.
            id = robotid - 10;//根据消息传过来的id设置对应robotid的准杠机器人ID
            img_robotHead.spriteName = "kill_blue" + id;
        }
    }

    void SetRobotState()
    {
        if (txt_robotState == null)
            return;
        // Defaults to the state text with bar and background hidden; only a connected, logged-in,
        // alive robot switches back to bar and health text.
        img_robothpSlider.gameObject.SetActive(false);
        txt_robotState.gameObject.SetActive(true);
        img_robothpBg.gameObject.SetActive(false);
        if (!m_data.robotsData[robotid].robotStatus.connState ||
            m_data.LoginStatus != 1)
        {
            txt_robotState.text = LanguageManager.GetString("未连接");
            txt_robotHP.gameObject.SetActive(false);
            img_robotBan.gameObject.SetActive(false);
        }
        else
        {
            if (!m_data.robotsData[robotid].robotStatus.survivalState)
            {
                if (m_data.robotsData[robotid].robotStatus.deathSubState ==
                ProtoDef.RobotDeathSubState.RDS_FOULING)
                {
                    img_robotBan.gameObject.SetActive(true);
                    txt_robotState.text = LanguageManager.GetString("犯规出局");
                }
                else
                {
                    txt_robotState.text = LanguageManager.GetString("死亡");
                    img_robotBan.gameObject.SetActive(false);
                }
            }
            else
            {
                txt_robotHP.gameObject.SetActive(true);
                img_robotBan.gameObject.SetActive(false);
                img_robothpBg.gameObject.SetActive(true);
                txt_robotState.gameObject.SetActive(false);
                img_robothpSlider.gameObject.SetActive(true);
            }
        }
    }

    void SetRobotFrame()
    {
        if (img_robotFrame == null)
            return;
        if (!m_data.robotsData[robotid].robotStatus.connState ||
            m_data.LoginStatus != 1)
        {
            img_robotFrame.color = Color.gray;
            return;
        }
        // Dead robots are grey like offline ones; live robots take their team colour.
        if (!m_data.robotsData[robotid].robotStatus.survivalState)
        {
            img_robotFrame.color = Color.gray;
            return;
        }

        if (robotid < 10)
        {
            img_robotFrame.color = Color.red;
        }
        else
        {
            img_robotFrame.color = Color.blue;
        }
    }
}
