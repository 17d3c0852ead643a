/*
 * Drives the self-check screen. A label cycles localized "checking" text with 0 to 3 dots every
 * third of a second, and is replaced by pause text and color while the pause flag is set. A
 * progress bar tracks the elapsed part of a 15 s countdown read from PrepareCountDownTime.
 * LoadHintTextConfig reads the non-blank lines of a config file into m_hintList as localized
 * strings.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

// 自检
public class SelfCheckingWidget : MonoBehaviour {

	[TranslateText]
    public UILabel textCheckRobot;
    public UISprite imgSlider;

    ClientDataManager m_data;

    float pointTime;
    /// <summary>
    /// Starts at -1 so the first increment shows the text with no dots.
    /// </summary>
    int pointNum = -1;
    bool isPaused;
    List<string> m_hintList = new List<string>();
    float m_hintTime = 3.1f;
    int m_lastIndex = -1;

	void Start () {
        imgSlider.fillAmount = 0.0f;
        m_data = ClientDataManager.Instance;
        isPaused = false;
        //设定状态
        textCheckRobot.text = LanguageManager.GetString("自检中");
    }

    void Update()
    {
        if (isPaused != m_data.isPaused )
        {
            isPaused = m_data.isPaused;
            if (isPaused)
            {
                textCheckRobot.color = new Color(0xF5 / 255.0f, 0xCD / 255.0f, 0x03 / 255.0f);
                textCheckRobot.text = LanguageManager.GetString("技术暂停");
            }
            else
            {
                textCheckRobot.color = new Color(0x8f / 255.0f, 0xff / 255.0f, 0xf6 / 255.0f);
                textCheckRobot.text = LanguageManager.GetString("自检中");
            }
        }

        // Dots stop while paused, so the pause text is not overwritten.
        if (!isPaused)
        {
            pointTime = pointTime + Time.deltaTime;
            if (pointTime > 0.33f)
            {
                pointTime = 0;
                pointNum++;
                pointNum = pointNum % 4;
                string str = string.Empty;
                switch (pointNum)
                {
                    case 0:
                        str = "自检中";
                        break;
                    case 1:
                        str = "自检中.";
                        break;
                    case 2:
                        str = "自检中..";
                        break;
                    case 3:
                        str = "自检中...";
                        break;
                    default:
                        break;
                }
                textCheckRobot.text = LanguageManager.GetString(str);
            }
        }
        //更新自检滑动条
        int curTime = 15 - m_data.PrepareCountDownTime;
        // Converts the bar to whole seconds, e.g. fill 0.3 gives 4.
        int imgTime = (int)((imgSlider.fillAmount * 15f));
        if(imgTime <= curTime)
        {
            // The bar grows by 1/14 of its length per second and stops while it is ahead of the
            // elapsed time. Growth can start only after the countdown shows at least one elapsed
            // second.
            imgSlider.fillAmount += 1f/14f * Time.deltaTime;
        }

        // When the countdown is back at 15 (elapsed 0) and the bar shows 2 s or more, the bar
        // resets to empty for a new check.
        if( (Math.Abs(imgTime - curTime) >= 2) && curTime == 0)
        {
            imgSlider.fillAmount = 0;
        }
    }

    void LoadHintTextConfig()
    {
        // The file sits under the data folder's StreamingAssets/Config; if it is missing, the hint
        // list stays empty.
        string path = Application.dataPath + "/StreamingAssets" + "/Config/CheckingRobot.txt";
        if (!File.Exists(path))
        {
            return;
        }
        string[] curConfigs = File.ReadAllLines(path);
        for (int i = 0; i < curConfigs.Length; i++)
        {
            if (curConfigs[i] != string.Empty)
            {
                m_hintList.Add(LanguageManager.GetString(curConfigs[i]));
            }
        }
    }
}
