using System;
using UnityEngine;
using Xunit;

/// <summary>
/// Hit-direction flashes and the low-HP blood mask.
/// </summary>
public class HitHintTests : IDisposable
{
    static readonly ClientDataManager Data = ClientDataManager.Instance;

    public HitHintTests()
    {
        Game.Start();
        EngineLoop.Reset();
    }

    public void Dispose()
    {
        Data.rdata.ClearData();
        EngineLoop.Reset();
    }

    static GameObject Layer(string name)
    {
        GameObject p = EngineLoop.CreatePrefab(name);
        p.AddComponent<HitHintEffect>().imgEffect = p.AddComponent<UISprite>();
        return p;
    }

    [Fact]
    public void HitFlashesAndLowHpMask()
    {
        HitHintWidget w = HudPart2Tests.Add<HitHintWidget>("HitHint");
        w.RedBloodLayer = Layer("Blood");
        w.HitUp = Layer("Up");
        w.HitLeft = Layer("Left");
        w.HitDown = Layer("Down");
        w.HitRight = Layer("Right");
        Data.rdata.fixHP = 500;
        Data.rdata.curHP = 500;
        Game.Frame(0.1f);
        Game.Frame(0.1f);
        UISprite mask = w.transform.GetChild(0).GetComponent<UISprite>();
        UISprite up = w.transform.GetChild(1).GetComponent<UISprite>();
        UISprite left = w.transform.GetChild(2).GetComponent<UISprite>();
        Assert.Equal(0f, mask.alpha);

        w.PlayHitEffect(0);
        Assert.Equal(1f, up.alpha);
        Assert.Equal(1f, mask.alpha);
        Assert.Equal(0f, left.alpha);
        HudPart2Tests.Run(0.5f);
        Assert.InRange(up.alpha, 0.01f, 0.99f);
        HudPart2Tests.Run(0.5f);
        Assert.Equal(0f, up.alpha);
        Assert.Equal(0f, mask.alpha);

        // Under a fifth of max HP the mask loops from 1 to 0.3 and ignores single hits.
        Data.rdata.curHP = 99;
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
        w.PlayHitEffect(-1);
        Assert.Equal(a, mask.alpha);
        Data.rdata.curHP = 100;
        Game.Frame(0.1f);
        HudPart2Tests.Run(0.5f);
        Assert.Equal(0f, mask.alpha);
    }
}
