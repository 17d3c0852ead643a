/*
 * Spawns a low-HP overlay under this object, kept invisible at alpha 0. The overlay pulses with a
 * looping DOTween fade while the game is fighting and current HP is at or below 20 percent of the
 * maximum. bPlay records whether the loop is running, so Play and Stop are called only on
 * transitions.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class LowBloodAlarm : MonoBehaviour
{
    public GameObject LowBloodAlarmPre;

    private GameObject LowBloodAlarmObj;
    private Image ImgLowbloodMask;

    private ClientDataManager m_data;
    private bool bPlay;
    // Use this for initialization
    void Start()
    {
        m_data = ClientDataManager.Instance;
        LowBloodAlarmObj = GameObject.Instantiate(LowBloodAlarmPre, this.transform);
        ImgLowbloodMask = LowBloodAlarmObj.GetComponent<Image>();
        SetAlpha(0);
    }

    // Update is called once per frame
    void Update()
    {
        // A zero current or maximum HP counts as not alarming, so the pulse stops when either is
        // zero or when the game leaves the fighting status.
        if (m_data.rdata.curHP!=0&& m_data.rdata.fixHP!=0&& m_data.GameProgressStatus == GameStatus.GAME_STATUS_FIGHTING)
        {
            // The threshold is truncated to an int. For a maximum of 1000 it is 200: at 200 HP the
            // pulse plays, and at 201 it stops.
            if (m_data.rdata.curHP <= (int)(m_data.rdata.fixHP * 0.2f))
            {
                if (!bPlay)
                {
                    Play();

                }
            }
            else if (m_data.rdata.curHP > (int)(m_data.rdata.fixHP * 0.2) && bPlay)
            {
                Stop();
            }
        }else
        {
            if (bPlay)
            {
                Stop();
            }
        }
    }

    public void Play()
    {
        bPlay = true;
        // Kills any tween already on the image before restarting, so two fades never drive the
        // alpha at once.
        LowBloodAlarmObj.GetComponent<Image>().DOKill();
        SetAlpha(1);
        
        // Loops of -1 with Yoyo fade from 1 to 0.3 over one second and back, without end, until
        // Stop kills it.
        ImgLowbloodMask.DOFade(0.3f, 1f).SetLoops(-1, LoopType.Yoyo);
    }

    public void Stop()
    {
        bPlay = false;
        ImgLowbloodMask.DOKill();
        SetAlpha(0);
    }

    /// <summary>
    /// A single one-second fade from full to clear, skipped while the looping alarm runs.
    /// </summary>
    public void PlayOnce()
    {
        if (bPlay) return;
        SetAlpha(1);
        ImgLowbloodMask.DOFade(0f, 1f);
    }
    public void SetAlpha(float a)
    {
        // Only alpha changes; the white RGB leaves the sprite's own colors as they are.
        ImgLowbloodMask.color = new Color(1f, 1f, 1f, a);
    }
}
