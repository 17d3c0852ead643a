/*
 * Fades this object's Image in from transparent over 1.5 seconds, then out over 2 seconds, and
 * destroys the object after 3.5 seconds in all.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ShowResultImage : MonoBehaviour
{
    private Image img;
    // Use this for initialization
    void Start()
    {
        img = GetComponent<Image>();
        img.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
        Sequence seq = DOTween.Sequence();
        seq.Append(img.DOFade(1.0f, 1.5f));
        seq.Append(img.DOFade(0.0f, 2.0f));
        seq.AppendCallback(OnEnd);
    }

    void OnEnd()
    {
        Destroy(this.gameObject);
    }

}
