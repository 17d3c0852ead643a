/*
 * Pops up a rune or bonus icon. PreSetSprite, called straight after instantiation, picks the
 * sprite by a keyword. Start then grows it elastically from 30% to full size over 0.5 s and fades
 * it out over 3 s, ending before the 4-second destroy.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class MiddlePopupItem : MonoBehaviour
{
	// Use this for initialization
	void Start ()
    {
        Image image = gameObject.GetComponent<Image>();

        transform.localScale = Vector3.one * 0.3f;

        Sequence sequence = DOTween.Sequence();
        sequence.Append(transform.DOScale(1, 0.5f).SetEase(Ease.OutElastic));
        sequence.Append(image.DOFade(0, 3).SetEase(Ease.Linear));
        Destroy(gameObject, 4);
	}

    public void PreSetSprite(string type)
    {
        Image image = gameObject.GetComponent<Image>();

        // An unrecognised keyword keeps the prefab's sprite but still gets the resize and colour
        // reset below.
        if (type == "SmallAttackRune")
        {
            image.sprite = spSmallAttackRune;
        }
        else if (type == "BigAttackRune")
        {
            image.sprite = spBigAttackRune;
        }
        else if (type == "BonusRecover")
        {
            image.sprite = spBonusRecover;
        }
        else if (type == "BonusDefense")
        {
            image.sprite = spBonusDefense;
        }

        image.SetNativeSize();
        image.color = new Color(1, 1, 1, 1);
    }

    //--comment: 画布上 可编辑属性
    public Sprite spSmallAttackRune;
    public Sprite spBigAttackRune;

    public Sprite spBonusRecover;
    public Sprite spBonusDefense;
}
