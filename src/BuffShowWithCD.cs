/*
 * Shows a buff's remaining time on an NGUI icon. Setting BuffID reads the row's remainTime as the
 * total. Each LeftTime assignment then redraws the border fill as left/total and the label as
 * whole seconds, e.g. 7.6 of 10 gives fill 0.76 and "7".
 */
using UnityEngine;

public class BuffShowWithCD : MonoBehaviour
{
    public UISprite BorderImage;
    public UISprite InnerImage;
    public UILabel TxtCD;

    private int m_buffID;
    private float m_totalTime; //总共时间
    private float m_leftTime; //剩余时间

    public int BuffID { get { return m_buffID; } set { m_buffID = value; SetterID(); } }
    public float LeftTime { set { m_leftTime = value; UpdateCD(); } }

    void SetterID()
    {
        BuffConfigItem configItem = BuffConfig.GetBuffItem(m_buffID);
        m_totalTime = configItem.remainTime;
    }

    void UpdateCD()
    {
        // A zero total, such as before BuffID is set, would divide by zero, so the icon shows an
        // empty ring and "0" instead.
        if (m_totalTime == 0)
        {
            BorderImage.fillAmount = 0;
            TxtCD.text = string.Empty + 0;
            return;
        }

        BorderImage.fillAmount = m_leftTime / m_totalTime;
        TxtCD.text = string.Empty + (Mathf.FloorToInt(m_leftTime));
    }
}
