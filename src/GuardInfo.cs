/*
 * Displays one robot's HP bar and head icon for the robot chosen by robotid, which SetSlotBaseInfo
 * can change at runtime. Each frame Update refreshes the HP in the mode set on the component and
 * then recolors the head. Both HP paths gray everything out through SetDisable while LoginStatus
 * is not 1 or the robot is disconnected. Otherwise they redraw only when the current or max HP
 * differs from the cached pair.
 */
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 哨兵-基地
/// </summary>
public class GuardInfo : MonoBehaviour
{
    public UISprite head;
    public UISprite hpslider;
    public UILabel hplabel;

    public UpdateHPMode mode;
    private ClientDataManager m_data;

    private float m_time;
    public int robotid;
    /// <summary>
    /// Starting at -1 makes the first comparison differ from any non-negative HP, so the bar is
    /// drawn on the first connected frame.
    /// </summary>
    private int m_curHP = -1;
    private int m_fixHP = -1;

    public enum UpdateHPMode
    {
        /// <summary>
        /// 血量立即改变
        /// </summary>
        Direct,
        /// <summary>
        /// 血量渐变
        /// </summary>
        Gradually
    }
    // Use this for initialization
    void Start()
    {
        m_data = ClientDataManager.Instance;
    }

    // Update is called once per frame
    void Update()
    {
        if (mode == UpdateHPMode.Direct)
        {
            UpdateHPByDirect();
        }
        else if (mode == UpdateHPMode.Gradually)
        {
            UpdateHPByGradually();
        }

        UpdateHead();
    }

    /// <summary>
    /// 立即更新血量
    /// </summary>
    private void UpdateHPByDirect()
    {
        if (m_data.LoginStatus != 1 || !m_data.robotsData[robotid].robotStatus.connState)
        {
            SetDisable();
            return;
        }
        if (m_curHP != m_data.robotsData[robotid].curHP || m_fixHP != m_data.robotsData[robotid].fixHP)
        {
            m_curHP = m_data.robotsData[robotid].curHP;
            m_fixHP = m_data.robotsData[robotid].fixHP;
            // A zero max is tested before dividing, so the fill becomes 0 instead of a division by
            // zero. Example: 300 of 600 shows "300" with half the bar filled.
            if (m_curHP ==0|| m_data.robotsData[robotid].fixHP == 0)
            {
                if (hplabel !=null)
                {
                    hplabel.text = "0";
                }
                hpslider.fillAmount = 0.0f;

            }
            else
            {
                if (hplabel != null)
                {
                    hplabel.text = string.Empty + m_curHP;
                }
                hpslider.fillAmount = (float)m_curHP / m_data.robotsData[robotid].fixHP;
            }
        }
    }

    /// <summary>
    /// 渐变更新血量
    /// </summary>
    private void UpdateHPByGradually()
    {
        if (m_data.LoginStatus != 1 || !m_data.robotsData[robotid].robotStatus.connState)
        {
            SetDisable();
            return;
        }
        if (m_curHP != m_data.robotsData[robotid].curHP || m_fixHP != m_data.robotsData[robotid].fixHP)
        {
            m_curHP = m_data.robotsData[robotid].curHP;
            m_fixHP = m_data.robotsData[robotid].fixHP;
            // The shown value starts as a fraction of the real HP (with m_time 0.25 and 400 HP it
            // shows 100). It therefore differs next frame, and m_time keeps growing until Lerp
            // reaches the real value. m_time is reset only by SetDisable, so once it passes 1,
            // later changes appear at once.
            m_time += Time.deltaTime;
            m_curHP = (int)Mathf.Lerp(0, m_data.robotsData[robotid].curHP, m_time);

            if (m_curHP > m_data.robotsData[robotid].curHP)
            {
                m_curHP = m_data.robotsData[robotid].curHP;
            }

            if (m_curHP == 0 || m_data.robotsData[robotid].fixHP == 0)
            {
                if (hplabel != null)
                {
                    hplabel.text = "0";
                }
                hpslider.fillAmount = 0.0f;

            }
            else
            {
                if (hplabel != null)
                {
                    hplabel.text = string.Empty + m_curHP;
                }
                hpslider.fillAmount = (float)m_curHP / m_data.robotsData[robotid].fixHP;
            }
        }
    }

    /// <summary>
    /// 设置为无效
    /// </summary>
    private void SetDisable()
    {
        // Resetting m_time restarts the gradual ramp, and a cached HP of 0 forces a redraw on the
        // next connected frame unless the robot's HP is also 0.
        m_time = 0;
        m_curHP = 0;

        if (hplabel != null)
        {
            hplabel.text = "0";
        }

        hpslider.fillAmount = 0.0f;
        head.color = Color.gray;
    }

    private void UpdateHead()
    {
        // This runs after the HP update each frame, so it replaces SetDisable's gray with white
        // only when the robot is connected, logged in and above zero HP.
        if (!m_data.robotsData[robotid].robotStatus.connState || m_data.LoginStatus != 1)
        {
            head.color = Color.gray;
        }
        else if (m_data.robotsData[robotid].curHP == 0)
        {
            head.color = Color.gray;
        }
        else
        {
            head.color = Color.white;
        }

    }


    public void SetSlotBaseInfo(int _robotid)
    {
        robotid = _robotid;
    }


}
