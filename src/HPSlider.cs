/*
 * Shows the local robot's current and maximum HP as text and as a filled bar, polling
 * ClientDataManager each frame. It redraws only when either value differs from its cached copy.
 * The bar and the current-HP text turn green, yellow or red as the fill ratio drops below 0.5 and
 * then 0.25.
 */
using UnityEngine;
using UnityEngine.UI;
public class HPSlider : MonoBehaviour
{
    public Text textMaxHP;
    public Text textNowHP;
    public Image imgNowHP;
    public Color colorGreen;
    public Color colorYellow;
    public Color colorRed;

    private ClientDataManager m_data;
    /// <summary>
    /// These starting values only seed the change checks, so the first Update redraws just the
    /// values that differ from them.
    /// </summary>
    private int m_maxHP = 5000;
    private int m_nowHP = 3200;

    // Use this for initialization
    void Start()
    {
        m_data = ClientDataManager.Instance;
    }

    // Update is called once per frame
    void Update()
    {
        // Captured before m_maxHP is overwritten so that the current-HP block also reruns, because
        // the fill ratio depends on the maximum.
        bool maxChanged = m_data.rdata.fixHP != m_maxHP;
        //最大血量显示
        if (m_data.rdata.fixHP != m_maxHP)
        {
            m_maxHP = m_data.rdata.fixHP;
            if (m_maxHP >= 1000)
            {
                // D4 pads to at least four digits and D3 to three. For example, 850 gives "850",
                // 85 gives "085" and 12000 gives "12000".
                textMaxHP.text = "    /" + m_maxHP.ToString("D4");
            }
            else
            {
                
            textMaxHP.text = "    /" + m_maxHP.ToString("D3");
            }
        }
        //当前血量显示
        if (m_nowHP != m_data.rdata.curHP || maxChanged)
        {
            m_nowHP = m_data.rdata.curHP;
            if (m_nowHP <= 0)
            {
                Debug.Log("current HP is 0");
            }
            if (m_nowHP >= 1000)
            {
                textNowHP.text = m_nowHP.ToString("D4");
            }
            else
            {
                textNowHP.text = m_nowHP.ToString("D3");
            }

            //根据最大血量调整当前血量
            if (m_data.rdata.fixHP == 0)
            {
                imgNowHP.fillAmount = 1;
            }
            else
            {
                // Image clamps fillAmount to 0..1. For example, 1200 of 5000 gives 0.24, which
                // falls in the red band below.
                float ratio = (float)m_data.rdata.curHP / (float)m_data.rdata.fixHP;
                imgNowHP.fillAmount = ratio;
            }

            //根据血量调整颜色
            if (imgNowHP.fillAmount >= 0.5f)
            {
                imgNowHP.color = colorGreen;
                textNowHP.color = colorGreen;
            }
            else if (imgNowHP.fillAmount >= 0.25f && imgNowHP.fillAmount < 0.5f)
            {
                imgNowHP.color = colorYellow;
                textNowHP.color = colorYellow;

            }
            else if (imgNowHP.fillAmount < 0.25f)
            {
                imgNowHP.color = colorRed;
                textNowHP.color = colorRed;
            }
        }

    }
}
