/*
 * Animates an HP bar and number from zero up to a target. SetTarget supplies target and maximum;
 * Start resets the display and decides whether to animate; Update raises the value each frame
 * until it reaches the target.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResultAddingBlood : MonoBehaviour
{
    private int m_targetHP;
    private int m_maxHp;
    private int m_curHp;
    public UnityEngine.UI.Image imgSlider;
    public UnityEngine.UI.Text textCurHp;
    public bool m_bTextAdding;
    private bool m_bloodAdding;

    /// <summary>
    /// Start reads these values, so SetTarget has to run before Start for the animation to use
    /// them.
    /// </summary>
    public void SetTarget(int _targetHp, int _maxHp)
    {
        m_targetHP = _targetHp;
        m_maxHp = _maxHp;
    }


    // Use this for initialization
    void Start()
    {
        if(imgSlider != null)
        imgSlider.fillAmount = 0;
        if(textCurHp != null)
        textCurHp.text = "0";

        // A zero target or zero maximum turns off the animation, which also avoids dividing by a
        // zero maximum.
        if (m_targetHP == 0 || m_maxHp == 0)
        {
            m_bloodAdding = false;
        }
        else
        {
            m_bloodAdding = true;
        }

        // Without text animation, the number shows the final HP at once while only the bar fills.
        if(!m_bTextAdding)
        {
            textCurHp.text = string.Empty + m_targetHP;
        }

        // A robot item with zero HP is labelled as destroyed rather than 0.
        if (m_targetHP == 0)
        {
            if (this.GetComponent<ResultRobotInfo>() != null)
            {
                textCurHp.text = "已被摧毁";
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        // At max 1000 and 60 frames a second, each step is (int)(0.0167 × 0.4 × 1000) = 6, so a
        // target of 500 takes about 84 frames.
        if (m_bloodAdding && m_curHp < m_targetHP)
        {
            // The increment is 40% of max per second, truncated to int, and at least 1.
            m_curHp = m_curHp + Mathf.Max(1, (int)(Time.deltaTime * 0.4f * m_maxHp));
            if (m_curHp >= m_targetHP)
            {
                m_curHp = m_targetHP;
                m_bloodAdding = false;
            }
            if(imgSlider != null)
            imgSlider.fillAmount = (float)m_curHp / m_maxHp;

            if(textCurHp != null && m_bTextAdding)
            textCurHp.text = string.Empty + m_curHp;
        }
    }
}
