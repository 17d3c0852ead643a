using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 能量条UI
/// </summary>
public class EnergyWidget : MonoBehaviour
{
    float m_energy; 
    ClientDataManager m_data;
    public Image imgslider;
    private const float MaxEnergy = 60.0f;
    // Use this for initialization
    void Start()
    {
        // Starts off any real value so the first frame is sure to draw the bar.
        m_energy = 0.1f;
        m_data = ClientDataManager.Instance;
    }

    // Update is called once per frame
    void Update()
    {
        if (m_energy != m_data.rdata.cachePower)
        {
            m_energy = m_data.rdata.cachePower;
            // Fill is buffer energy over 60; for example 30 gives half a bar.
            imgslider.fillAmount = m_energy/ MaxEnergy;
        }
    }
}
