/*
 * Shows the remaining revive time from ClientDataManager as a whole-number countdown, rounded up
 * and floored at zero, refreshed every frame. The rescue label is localized once at start, using
 * its prefab text as the lookup key.
 */
using UnityEngine;
using UnityEngine.UI;

//救援界面 玩家自身死亡又未开始复活动画
public class RescueMask : MonoBehaviour
{
    private ClientDataManager m_data;
    private float curTime;
    public UILabel time;
    [TranslateText]
    public UILabel textRescue;
    int helpCD;

    // Use this for initialization
    void Start()
    {
        m_data = ClientDataManager.Instance;
        textRescue.text = LanguageManager.GetString(textRescue.text);
    }

    // Update is called once per frame
    void Update()
    {
        Debug.LogFormat("revive time  {0}", m_data.rdata.remaindReviveTime);
        curTime = m_data.rdata.remaindReviveTime;
        if (curTime <= 0)
        {
            curTime = 0;
        }
        // Ceil rounds partial seconds up, so 2.1 seconds left shows "3".
        time.text = Mathf.Ceil(curTime).ToString();
    }
}
