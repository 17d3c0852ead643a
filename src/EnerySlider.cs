/*
 * Shows the local robot's current power and buffered energy. Update rewrites the power text
 * whenever the value changes. For robotType 3 it fills the bar fully in white. Otherwise it
 * redraws only when the buffered energy or either threshold differs from its cached copy.
 * UpdateSlider scales the fill against one of the two thresholds and colors it by level.
 */
using UnityEngine;
using DG.Tweening;

public class EnerySlider : MonoBehaviour
{
    public UISprite imgSlider;
    public UILabel txt_enery;
    public UILabel txt_cache;
    public Color red;
    public Color green = new Color(0.534f, 1, 0.153f, 1);
    private ClientDataManager m_data;
    private float cachePowerRecoverableThreshold;
    private float cachePowerUnrecoverableThreshold;
    private float m_energy;
    private float m_power;
    void Start()
    {
        // Starting at 0.1 instead of 0 makes the first comparison differ unless cachePower is
        // exactly 0.1, so a zero reading with zero thresholds still draws once.
        m_energy = 0.1f;
        m_data = ClientDataManager.Instance;
    }

    // Update is called once per frame
    void Update()
    {
        if (m_power != m_data.rdata.curPower)
        {
            m_power = m_data.rdata.curPower;
            txt_enery.text = string.Format("{0:F}W", m_power);
        }

        if (m_data.rdata.robotType == 3)
        {
            imgSlider.color = Color.white;
            txt_enery.color = Color.white;
            imgSlider.fillAmount = 1;
        }
        else
        {
            if (m_energy != m_data.rdata.cachePower ||
                cachePowerRecoverableThreshold != m_data.rdata.fixCachePowerRecoverableThreshold ||
                cachePowerUnrecoverableThreshold != m_data.rdata.fixCachePowerUnrecoverableThreshold)
            {
                m_energy = m_data.rdata.cachePower;
                cachePowerRecoverableThreshold = m_data.rdata.fixCachePowerRecoverableThreshold;
                cachePowerUnrecoverableThreshold = m_data.rdata.fixCachePowerUnrecoverableThreshold;
                txt_cache.text = string.Format("{0:F}J", m_energy);
                UpdateSlider();
            }
        }
    }

    void UpdateSlider()
    {
        // A non-positive unrecoverable threshold skips scaling entirely, so the fill keeps its
        // last value and the colors turn white.
        if (cachePowerUnrecoverableThreshold <= 0)
        {
            imgSlider.color = Color.white;
            txt_cache.color = Color.white;
            return;
        }

        // Above the recoverable threshold, the fill is relative to the unrecoverable threshold and
        // colored green. At or below it, the fill is relative to the recoverable threshold: white
        // above 80 percent, red otherwise. Example: with thresholds 50 and 200, an energy of 45
        // gives 0.9 in white and 30 gives 0.6 in red.
        if (m_energy > cachePowerRecoverableThreshold)
        {
            imgSlider.fillAmount = m_energy / cachePowerUnrecoverableThreshold;
            imgSlider.color = green;
            txt_cache.color = green;
        }
        else if (m_energy <= cachePowerRecoverableThreshold)
        {
            imgSlider.fillAmount = m_energy / cachePowerRecoverableThreshold;
            if (imgSlider.fillAmount > 0.8f)
            {
                imgSlider.color = Color.white;
                txt_cache.color = Color.white;
            }
            else
            {
                imgSlider.color = red;
                txt_cache.color = red;
            }
        }
    }
}
