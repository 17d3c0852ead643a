/*
 * Fades the start image out over 2 s and destroys its object after 5 s, killing the tween when it
 * is destroyed.
 */
using UnityEngine;
using DG.Tweening;


// 开始
public class FightingWidget : MonoBehaviour {

    public UISprite imgStart;

    Tween startTween = null;
	// Use this for initialization
	void Start () {
        startTween = imgStart.DoFade(0, 2f);
        Destroy(this.gameObject, 5f);
	}

    private void OnDestroy()
    {
        startTween.Kill();
        startTween = null;
    }
}
