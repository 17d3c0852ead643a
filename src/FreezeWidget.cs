/*
 * Shows the freeze countdown as sprites "Time_Freeze1" to "Time_Freeze5", following
 * PrepareCountDownTime. A value outside 1–5 updates the cache but keeps the last image shown.
 */
using UnityEngine;


// 封锁
public class FreezeWidget : MonoBehaviour {

    public UISprite imgCountDown;

    private int m_time;
    private ClientDataManager m_data;

    private void Start()
    {
        m_time = 5;
        // 初始设固定值为5s 有机会同准备时间使用同一值
        imgCountDown.spriteName = "Time_Freeze5";
        m_data = ClientDataManager.Instance;
    }
    void Update () {
		// 同步到新时间上
        if(m_time != m_data.PrepareCountDownTime)
        {
            m_time = m_data.PrepareCountDownTime;
            if (m_time >= 1 && m_time <= 5)
            {
                imgCountDown.spriteName = "Time_Freeze" + m_time.ToString();
            }
        }

	}
}
