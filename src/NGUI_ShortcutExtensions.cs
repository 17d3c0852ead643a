/*
 * Extension methods that let DOTween animate an NGUI UIWidget's color, alpha, position and scale.
 * Each returns the Tweener DOTween creates, built either from a getter/setter pair over the widget
 * property or from DOTween's own Transform shortcuts applied to cachedTransform.
 */
using DG.Tweening;
using DG.Tweening.Core;
using UnityEngine;

public static class NGUI_ShortcutExtensions
{
    public static Tweener DoColor(this UIWidget target, Color endVal, float duration)
    {
        var start = new DOGetter<Color>(() => target.color);
        var end = new DOSetter<Color>(x => target.color = x);
        return DOTween.To(start, end, endVal, duration);
    }


    public static Tweener DoFade(this UIWidget target, float endVal, float duration)
    {
        var start = new DOGetter<float>(() => target.alpha);
        var end = new DOSetter<float>(x => target.alpha = x);
        return DOTween.To(start, end, endVal, duration);
    }

    /// <summary>
    /// With isWordspace true the world position is tweened; otherwise localPosition, relative to
    /// the parent, is tweened.
    /// </summary>
    public static Tweener DoMove(this UIWidget target, Vector3 endValue, float duration, bool isWordspace = false)
    {
        if (isWordspace)
        {
            return ShortcutExtensions.DOMove(target.cachedTransform, endValue, duration);
        }
        else
        {
            var start = new DOGetter<Vector3>(() => target.cachedTransform.localPosition);
            var end = new DOSetter<Vector3>(x => target.cachedTransform.localPosition = x);
            return DOTween.To(start, end, endValue, duration);
        }
    }

    public static Tweener DoScale(this UIWidget target, Vector3 endValue, float duration)
    {
        return ShortcutExtensions.DOScale(target.cachedTransform, endValue, duration);
    }
}
