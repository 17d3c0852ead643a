/*
 * Shows a looping warning when this client's robot reports its key module offline. Update polls
 * login, robot connection and the module flag each frame; going offline hides the warning and sets
 * forceUpdateOnce, so the next online frame re-checks the module flag even if it did not change.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class WarningWidget : MonoBehaviour {

    public Text textWarning;
    public Image imgWarning;

    private ClientDataManager m_data;
    bool bKeyModuleOnline = false;
    bool m_robotOnline;
    bool m_clientOnline;
    bool forceUpdateOnce = true;

    void Start()
    {
        SetAlphaVal(0);
        m_data = ClientDataManager.Instance;
    }

    void Update()
    {
        if (m_data.LoginStatus != 1)
        {
            m_clientOnline = false;
        }
        else
        {
            m_clientOnline = true;
        }
        if (m_robotOnline != m_data.rdata.robotStatus.connState)
        {
            m_robotOnline = m_data.rdata.robotStatus.connState;
        }

        // Both operands are plain bools, so the single | gives the same result as ||.
        if (!m_clientOnline | !m_robotOnline)
        {
            forceUpdateOnce = true;
            StopLoop();
        }
        else
        {
            if (bKeyModuleOnline != m_data.rdata.robotStatus.moduleOnline ||
                forceUpdateOnce)
            {
                forceUpdateOnce = false;
                Debug.Log("m_data.rdata.robotStatus.moduleOnline = " + m_data.rdata.robotStatus.moduleOnline);
                bKeyModuleOnline = m_data.rdata.robotStatus.moduleOnline;
                if (!bKeyModuleOnline)
                {
                    PlayLoop(LanguageManager.GetString("模块离线"));
                }
                else
                {
                    StopLoop();
                }
            }
        }
    }

    /// <summary>
    /// One fade from full to zero over 1.5 seconds, with no loop.
    /// </summary>
    public void PlayOnce(string txt)
    {
        textWarning.text = txt;
        SetAlphaVal(1);
        imgWarning.DOFade(0, 1.5f);
        textWarning.DOFade(0, 1.5f);
    }

    /// <summary>
    /// Running tweens are killed first so loops do not stack; Restart mode jumps back to full alpha
    /// after each 1.5-second fade.
    /// </summary>
    public void PlayLoop(string txt)
    {
        imgWarning.DOKill();
        textWarning.DOKill();
        textWarning.text = txt;
        SetAlphaVal(1);
        imgWarning.DOFade(0, 1.5f).SetLoops(-1, LoopType.Restart);
        textWarning.DOFade(0, 1.5f).SetLoops(-1, LoopType.Restart);
    }

    public void StopLoop()
    {
        imgWarning.DOKill();
        textWarning.DOKill();
        SetAlphaVal(0);
    }

    void SetAlphaVal(float alpha)
    {
        // Color is a struct, so it is copied, changed and assigned back.
        Color clr;
        clr = textWarning.color;
        clr.a = alpha;
        textWarning.color = clr;

        clr = imgWarning.color;
        clr.a = alpha;
        imgWarning.color = clr;
    }
}
