/*
 * Creates five HitHintEffect instances in Start from prefabs under this transform: four direction
 * indicators and a red blood layer. PlayHitEffect flashes one direction together with the blood
 * layer. Update keeps the blood layer looping while the local robot's HP is above zero and below
 * 20 percent of max, and stops it otherwise.
 */
using UnityEngine;
using DG.Tweening;
public class HitHintWidget : MonoBehaviour
{
    public GameObject RedBloodLayer;
    public GameObject HitUp;
    public GameObject HitLeft;
    public GameObject HitDown;
    public GameObject HitRight;

    private HitHintEffect HitEffectBloodMask;
    private HitHintEffect HitEffectUp;
    private HitHintEffect HitEffectLeft;
    private HitHintEffect HitEffectDown;
    private HitHintEffect HitEffectRight;

    private bool bPlayingMask;
    private ClientDataManager m_data;
    // Use this for initialization
    void Start()
    {
        m_data = ClientDataManager.Instance;
        HitEffectBloodMask = Instantiate(RedBloodLayer, transform, false).GetComponent<HitHintEffect>();
        HitEffectUp = Instantiate(HitUp, transform, false).GetComponent<HitHintEffect>();
        HitEffectLeft = Instantiate(HitLeft, transform, false).GetComponent<HitHintEffect>();
        HitEffectDown = Instantiate(HitDown, transform, false).GetComponent<HitHintEffect>();
        HitEffectRight = Instantiate(HitRight, transform, false).GetComponent<HitHintEffect>();
    }

    // Update is called once per frame
    void Update()
    {
        UpdateBloodMask();
    }

    /// <summary>
    /// 0前，1左，2后，3右
    /// </summary>
    /// <param name="dir"></param>
    public void PlayHitEffect(int dir)
    {
        // Directions outside 0–3 flash only the blood layer.
        switch (dir)
        {
            case 0:
                HitEffectUp.PlayOnce();
                break;
            case 1:
                HitEffectLeft.PlayOnce();
                break;
            case 2:
                HitEffectDown.PlayOnce();
                break;
            case 3:
                HitEffectRight.PlayOnce();
                break;
        }

        // While HP is low the blood layer is already looping, so this PlayOnce returns without
        // effect.
        HitEffectBloodMask.PlayOnce();
    }

    public void UpdateBloodMask()
    {
        if (bPlayingMask)
        {
            // Example: with a max of 500 and a current HP of 80, 100 exceeds 80, so the loop keeps
            // running. At 0 HP, or at 100 and above, it stops. bPlayingMask keeps PlayLoop from
            // restarting the tween every frame.
            if (m_data.rdata.curHP > 0 && m_data.rdata.fixHP > 0 && m_data.rdata.fixHP * 0.2f > m_data.rdata.curHP)
            {
                return;
            }
            HitEffectBloodMask.Stop();
            bPlayingMask = false;
        }
        else
        {
            if (m_data.rdata.curHP > 0 && m_data.rdata.fixHP > 0 && m_data.rdata.fixHP * 0.2f > m_data.rdata.curHP)
            {
                HitEffectBloodMask.PlayLoop();
                bPlayingMask = true;
            }
        }

    }
}
