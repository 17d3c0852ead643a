/*
 * Shows the preparation countdown as m:ss and redraws it only when the value changes. When the
 * pause flag changes, it switches the time and status labels between pause text and color and
 * preparation text and color.
 */
using UnityEngine;

// 三分钟准备
public class PreparingWidget : MonoBehaviour {

    public UILabel textTime;

    [TranslateText]
    public UILabel currentState;

    private ClientDataManager m_data;
    /// <summary>
    /// Starts at -1 so the first Update always draws the time, even when it is 0.
    /// </summary>
    private int m_time = -1;
    private bool isPaused;

    void Start () {
        m_data = ClientDataManager.Instance;
        isPaused = false;
        //更新状态
        currentState.text = LanguageManager.GetString("三分钟准备");
    }

    void Update()
    {
        if (m_time != m_data.PrepareCountDownTime)
        {
            m_time = m_data.PrepareCountDownTime;
            //倒计时
            textTime.text = string.Format("{0}:{1:D2}", m_time / 60, m_time % 60);
        }

        if (isPaused != m_data.isPaused )
        {
            isPaused = m_data.isPaused;
            if (isPaused)
            {
                textTime.color = new Color(0xF5 / 255.0f, 0xCD / 255.0f, 0x03 / 255.0f);
                currentState.color = new Color(0xF5 / 255.0f, 0xCD / 255.0f, 0x03 / 255.0f);
                currentState.text = LanguageManager.GetString("技术暂停");
            }
            else
            {
                textTime.color = new Color(0x8f / 255.0f, 0xff / 255.0f, 0xf6 / 255.0f);
                currentState.color = new Color(0x8f / 255.0f, 0xff / 255.0f, 0xf6 / 255.0f);
                currentState.text = LanguageManager.GetString("三分钟准备");
            }
        }

    }
}
