/*
 * Pulses a sprite's alpha in an endless yoyo fade, killed on destroy.
 */
using UnityEngine;
using DG.Tweening;

public class WarningCreditLowWidget : MonoBehaviour {

    public UISprite img = null;
    Tween creditTween;
    void Start ()
    {
        // Copies spawned from the DeathByWarning prefab remove themselves after five seconds.
        if (gameObject.name == "DeathByWarning(Clone)")
        {
            Destroy(gameObject, 5);
        }
        if (img == null)
        {
            img = gameObject.GetComponent<UISprite>();
        }
        creditTween = img.DoFade(0, 1f).SetLoops(-1, LoopType.Yoyo);
    }
    void OnDestroy()
    {
        creditTween.Kill(false);
        creditTween = null;
    }
}
