/*
 * Toggles ClientDataManager.setGunSight from two NGUI buttons. Each frame it mirrors the shared
 * flag onto the open and close indicator sprites, redrawing only when the flag changes.
 */
using UnityEngine;

public class SightWidght : MonoBehaviour
{ 
    public UIButton btnOpen;
    public UIButton btnClose;
    public UISprite imgOpen;
    public UISprite imgClose;

    private ClientDataManager m_data;
    /// <summary>
    /// Starts false while Start sets the shared flag to true, so the first Update sees a change and
    /// paints the open state.
    /// </summary>
    private bool m_setGunSight;

    // Use this for initialization
    void Start()
    {
        m_data = ClientDataManager.Instance;

        // The sight is forced on whenever this widget starts, overriding whatever the shared flag
        // held before.
        m_data.setGunSight = true;
        btnOpen.onClick.Add(new EventDelegate(OnSetGunSightOpen));
        btnClose.onClick.Add(new EventDelegate(OnSetGunSightClose));
    }

    // Update is called once per frame
    void Update()
    {
        if (m_setGunSight != m_data.setGunSight)
        {
            m_setGunSight = m_data.setGunSight;

            if (m_setGunSight)
            {
                imgOpen.color = Color.white;
                imgClose.color = Color.clear;
            }
            else if(!m_setGunSight)
            {
                imgOpen.color = Color.clear;
                imgClose.color = Color.white;
            }


        }
    }

    void OnSetGunSightOpen()
    {
        m_data.setGunSight = true;
    }

    void OnSetGunSightClose()
    {
        m_data.setGunSight = false;
    }
}
