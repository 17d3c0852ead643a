/*
 * Fades one hit-indicator sprite with DOTween. PlayOnce shows the sprite fully and fades it to
 * transparent over one second, but does nothing while a loop is running. PlayLoop starts an
 * endless fade toward 0.3 and sets bPlaying, which stays set until Stop kills the tween and hides
 * the sprite.
 */
using UnityEngine;
using DG.Tweening;

public class HitHintEffect : MonoBehaviour
{
    private bool bPlaying = false;
    public UISprite imgEffect;
    private Tween hitTween;

    // Use this for initialization
    void Start()
    {
        SetAlpha(0);
    }

    void SetAlpha(float a)
    {
        imgEffect.color = new Color(1, 1, 1, a);
    }

    public void PlayOnce()
    {
        if (bPlaying)
        {
            return;
        }
        SetAlpha(1);
        // Killing the previous tween keeps two fades from writing the same color at once.
        if (hitTween != null)
        {
            hitTween.Kill();
        }
        hitTween = imgEffect.DoFade(0, 1);
    }

    public void Stop()
    {
        bPlaying = false;
        if (hitTween != null)
        {
            hitTween.Kill();
        }
        hitTween = null;
        SetAlpha(0);
    }

    public void PlayLoop()
    {
        bPlaying = true;
        SetAlpha(1);
        if (hitTween != null)
        {
            hitTween.Kill();
        }
        // SetLoops(-1) repeats the fade without end until Stop or another play call kills it.
        hitTween = imgEffect.DoFade(0.3f, 1).SetLoops(-1);    
    }

}
