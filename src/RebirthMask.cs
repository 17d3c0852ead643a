/*
 * Starts a DoFade tween on its background sprite and destroys its own GameObject when that tween
 * completes. A spawned instance removes itself without any outside call.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
//---------------------------复活界面------------// 
public class RebirthMask : MonoBehaviour
{
    public UISprite imgBk;
    Tween rebirthTween;
    public float destroyTime;
    private float totalTime;
    Color color;

    // Use this for initialization
    void Start()
    {
        rebirthTween = imgBk.DoFade(0, 1f).OnComplete(OnRebirthComplete);
    }

    void OnRebirthComplete()
    {
        rebirthTween.Kill();
        rebirthTween = null;
        Destroy(gameObject);
    }
}
