/*
 * Lets the user pick a small or big gun type by writing 0 or 1 into ClientDataManager.gunType.
 * Each frame it mirrors the shared value onto two indicator sprites, redrawing only on change, so
 * values set elsewhere also show up.
 */
using UnityEngine;
using UnityEngine.UI;

public class GunTypeWidget : MonoBehaviour
{
    public UIButton btnSmallGun;
    public UIButton btnBigGun;
    public UISprite smallSig;
    public UISprite bigSig;

    private ClientDataManager m_data;
    /// <summary>
    /// 0xFF differs from both 0 and 1, so the first Update paints the sprites whichever of those
    /// the data holds.
    /// </summary>
    private byte m_gunType = 0xFF;
    // Use this for initialization
    void Start()
    {
        m_data = ClientDataManager.Instance;

        btnBigGun.onClick.Add(new EventDelegate(OnSetBigType));
        btnSmallGun.onClick.Add(new EventDelegate(OnSetSmallType));
    }

    // Update is called once per frame
    void Update()
    {
        if (m_gunType != m_data.gunType)
        {
            m_gunType = m_data.gunType;
            // Any value other than 0 lights the big-gun sprite.
            if (m_gunType == 0)
            {
                smallSig.color = Color.white;
                bigSig.color = Color.clear;
            }
            else
            {
                smallSig.color = Color.clear;
                bigSig.color = Color.white;
            }
        }
    }

    void OnSetBigType()
    {
        m_data.gunType = 1;
    }

    void OnSetSmallType()
    {
        m_data.gunType = 0;
    }
}
