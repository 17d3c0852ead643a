/*
 * Shows GameCountDownTime as minutes and two-digit seconds, redrawing only when the value changes,
 * so 125 becomes "2:05".
 */
using UnityEngine;
using UnityEngine.UI;

public class FightTimeWidget : MonoBehaviour {

    public Text textTime;

    private ClientDataManager m_data;

    private int m_gameTime;

    void Start()
    {
        m_gameTime = 0;
        textTime.text = "0:00";
        m_data = ClientDataManager.Instance;
    }

    void Update()
    {
        if (m_gameTime != m_data.GameCountDownTime)
        {
            m_gameTime = m_data.GameCountDownTime;
            textTime.text = string.Format("{0}:{1:D2}", m_gameTime/60, m_gameTime % 60);
        }
    }
}
