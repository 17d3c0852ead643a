/*
 * Pulses an overheat sprite while either the small or the big heat is above its limit. The pulse
 * stops only once both are back at or under their limits. bOverHeat makes PlayEffect and
 * StopEffect run once per transition rather than every frame.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
public class OverHeatMask : MonoBehaviour
{
    public UISprite imgOverHeat;
    ClientDataManager dataMgr;
    bool bOverHeat = false;
    Tween overheatTween;
    // Use this for initialization
    void Start()
    {
        
        imgOverHeat.color = new Color(1, 1, 1, 0);
        dataMgr = ClientDataManager.Instance;
    }

    // Update is called once per frame
    void Update()
    {
        // The first two branches only start the effect, and only while it is off. The last branch
        // stops it and requires both heats to be within limits.
        if (dataMgr.rdata.smallCurHeat > dataMgr.rdata.smallFixHeat && !bOverHeat)
        {
            bOverHeat = true;
            PlayEffect();
        }
        else if (dataMgr.rdata.bigCurHeat > dataMgr.rdata.bigFixHeat && !bOverHeat)
        {
            bOverHeat = true;
            PlayEffect();
        }else if (dataMgr.rdata.smallCurHeat <= dataMgr.rdata.smallFixHeat && dataMgr.rdata.bigCurHeat <= dataMgr.rdata.bigFixHeat && bOverHeat)
        {
            bOverHeat = false;
            StopEffect();
        }
    }

    public void PlayEffect()
    {
        // Kills the previous tween first so restarts never stack two loops on the sprite.
        if(overheatTween != null)
            overheatTween.Kill();
        imgOverHeat.color = new Color(1, 1, 1, 1);
        // The tween runs with loops of -1 and LoopType.Restart, so each cycle jumps back to the
        // start value instead of reversing.
        overheatTween = imgOverHeat.DoFade(0.3f, 1f).SetLoops(-1, LoopType.Restart);
    }

    public void StopEffect()
    {
        // Reached only after PlayEffect has set bOverHeat, so overheatTween has been created.
        imgOverHeat.color = new Color(1, 1, 1, 0);
        overheatTween.Kill();
        overheatTween = null;
    }
}
