/*
 * Shows a localized title and a countdown from freezeTime seconds, then destroys itself once the
 * elapsed time exceeds freezeTime. The localized text of subString is used as a format string,
 * with the rounded-up remaining seconds as its argument.
 */
using UnityEngine;

public class WarningMask : MonoBehaviour
{

    #region const
    public int freezeTime;
    public UILabel txt_title;
    float m_curTime = 0;
    [TranslateText]
    public string mainString;
    [TranslateText]
    public string subString;

    #endregion

    public UILabel time;

    // Use this for initialization
    void Start()
    {
        m_curTime = 0;
        txt_title.text = LanguageManager.GetString(mainString);
    }

    // Update is called once per frame
    void Update()
    {
        m_curTime += Time.deltaTime;
        // Destroy takes effect at the end of the frame, so the countdown text below is still
        // written on that last frame.
        if (m_curTime > freezeTime)
        {
            Destroy(gameObject);
        }
        float count = freezeTime - m_curTime;
        time.text = string.Format(LanguageManager.GetString(subString), Mathf.Ceil(count));
    }
}
