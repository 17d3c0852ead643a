using System;
using System.Linq;
using Xunit;

/// <summary>
/// Hit-direction flashes and the low-HP blood mask of the scene's hit-hint widget.
/// </summary>
public class HitHintTests : Hud
{
    [Fact]
    public void HitFlashesFadeAndLowHpLoopsTheMask()
    {
        d.rdata.fixHP = 500;
        d.rdata.curHP = 500;
        Game.Frame(0.1f);
        UISprite[] fx = panel.hitHintWidget.GetComponentsInChildren<HitHintEffect>().Select(e => e.imgEffect).ToArray();
        UISprite mask = fx[0], up = fx[1];
        panel.hitHintWidget.PlayHitEffect(0);
        Assert.Equal(new[] { 1f, 1f, 0f, 0f, 0f }, fx.Select(f => f.alpha));
        Run(0.5f);
        Assert.InRange(up.alpha, 0.01f, 0.99f);
        Run(0.5f);
        Assert.Equal(0f, up.alpha);
        Assert.Equal(0f, mask.alpha);

        // Under a fifth of max HP the mask loops from 1 to 0.3 and ignores single hits.
        d.rdata.curHP = 99;
        float min = 1, max = 0;
        for (int i = 0; i < 25; i++)
        {
            Game.Frame(0.1f);
            min = Math.Min(min, mask.alpha);
            max = i > 10 ? Math.Max(max, mask.alpha) : max;
        }
        Assert.InRange(min, 0.29f, 0.35f);
        Assert.True(max > 0.9f);
        float a = mask.alpha;
        panel.hitHintWidget.PlayHitEffect(-1);
        Assert.Equal(a, mask.alpha);
        d.rdata.curHP = 100;
        Run(0.6f);
        Assert.Equal(0f, mask.alpha);
    }
}
