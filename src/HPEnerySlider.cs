/*
 * Draws the local robot's HP bar, its "current/max" text and a low-HP blink. Each Update picks the
 * bar sprite from the robot's ID range, copies current and max HP from rdata, writes the text and
 * the fill, and then runs the blink check. The blink reads HP from robotsData indexed by
 * rdata.robotID rather than from rdata.
 */
using UnityEngine;
using DG.Tweening;

public class HPEnerySlider : MonoBehaviour
{
    private ClientDataManager m_data;

    private int m_maxHP;
    private int m_nowHP;
    private int robotid;
    private float hpPercent;
    /// <summary>
    /// A looping fade exists only while bBlink is true, and every path that stops it kills the
    /// tween and restores full opacity.
    /// </summary>
    private bool bBlink = false;

    public UILabel txt_hp;
    public UISprite image_hp;
    private Tween hpTween;
    // Use this for initialization
    void Start()
    {
        m_data = ClientDataManager.Instance;
    }

    /// <summary>
    /// 更新血条数值
    /// </summary>
    void Update()
    {
        UpdateHPColor();
        UpdateHPValue();
        UpdateTextInfo();
        UpdateHPSlider();
        LowHpBlink();
    }

    private void UpdateHPColor()
    {
        // IDs outside 1–8 and 11–18 leave the sprite name unchanged.
        if (m_data.rdata.robotID >= 1 && m_data.rdata.robotID <= 8)
        {
            // 红方hp条颜色
            image_hp.spriteName = "hp_fill_red";
        }
        else if (m_data.rdata.robotID >= 11 && m_data.rdata.robotID <= 18)
        {
            // 蓝方hp条颜色
            image_hp.spriteName = "hp_fill_blue";
        }
    }

    private void LowHpBlink()
    {
        // Zero HP or zero max stops the blink and shows a solid bar.
        if (m_data.robotsData[m_data.rdata.robotID].fixHP == 0 || m_data.robotsData[m_data.rdata.robotID].curHP == 0)
        {
            if (hpTween != null)
            {
                hpTween.Kill();
                hpTween = null;
            }
            bBlink = false;
            image_hp.color = new Color(1, 1, 1, 1);
            return;
        }
        hpPercent = (float)m_data.robotsData[m_data.rdata.robotID].curHP / (float)m_data.robotsData[m_data.rdata.robotID].fixHP;
        // Blinking starts when HP is at or below 20 percent of max; example: 90 of 500 is 0.18 and
        // starts it. Any old tween is killed first so two fades never overlap. The new one swings
        // between full alpha and 0.3 over half a second, with Yoyo loops.
        if (!bBlink && hpPercent <= 0.2f && hpPercent > 0)
        {
            bBlink = true;
            image_hp.color = new Color(1, 1, 1, 1);
            if (hpTween != null)
            {
                hpTween.Kill();
                hpTween = null;
            }
            hpTween = image_hp.DoFade(0.3f, 0.5f).SetLoops(-1, LoopType.Yoyo);
        }
        else if (bBlink)
        {
            // Rising above 20 percent stops the blink and restores a solid bar.
            if (hpPercent < 0 || hpPercent > 0.2f)
            {
                image_hp.color = new Color(1, 1, 1, 1);
                if (hpTween != null)
                {
                    hpTween.Kill();
                    hpTween = null;
                }
                bBlink = false;
            }
        }
    }

    void UpdateHPValue()
    {
        // These comparisons only skip redundant assignments. The text and the fill are still
        // rewritten every frame.
        if (m_data.rdata.fixHP != m_maxHP)
        {
            m_maxHP = m_data.rdata.fixHP;
        }

        if (m_nowHP != m_data.rdata.curHP)
        {
            m_nowHP = m_data.rdata.curHP;
        }
    }

    void UpdateTextInfo()
    {
        txt_hp.text = m_nowHP + "/" + m_maxHP;
    }

    // 更新hp条
    void UpdateHPSlider()
    {
        // For example 250 of 500 fills half the bar; an unknown max (0) leaves it empty.
        image_hp.fillAmount = m_maxHP == 0 ? 0f : (float)m_nowHP / m_maxHP;
    }
}
