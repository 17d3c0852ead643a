/*
 * Counts down locally from the reborn cooldown read at start, draining a fill image and showing
 * the seconds left. It destroys itself once the countdown passes zero. The cooldown is read only
 * once, so later changes to curRebornCD do not affect a running instance.
 */
using UnityEngine;
using UnityEngine.UI;
//-------------------------重生冷却-----------//
public class WaitRebirthMask : MonoBehaviour
{
    private ClientDataManager m_data;
    private float m_rebirthCD;
    private float m_rebirthTime;
    public Image imgFill;
    public Text textFill;
    public Image imgBk;

    // Use this for initialization
    void Start()
    {
        m_data = ClientDataManager.Instance;
        transform.SetAsLastSibling();
        // The total is kept unchanged for the fill ratio, while m_rebirthTime is the part that
        // counts down.
        m_rebirthCD = m_data.rdata.curRebornCD;
        m_rebirthTime = m_data.rdata.curRebornCD;
        textFill.text = string.Empty;
        Debug.Log("curRebirthCD : " + m_rebirthCD);
    }

    // Update is called once per frame
    void Update()
    {
        m_rebirthTime -= Time.deltaTime;
        // A cooldown of 0 or less at start goes negative on the first frame, so the object is
        // destroyed at once.
        if (m_rebirthTime < 0)
        {
            m_rebirthTime = 0;
            Destroy(gameObject);
            return;
        }

        if (m_rebirthCD <= 0)
        {
            imgFill.fillAmount = 0;
        }
        else
        {
            // For example, with a 10-second cooldown and 2.5 seconds elapsed, the fill is 7.5/10 =
            // 0.75 and the text shows 8.
            imgFill.fillAmount = m_rebirthTime / m_rebirthCD;
            textFill.text = string.Format("{0}秒后你将可以在复活区复活", Mathf.CeilToInt(m_rebirthTime));

        }
    }
}
