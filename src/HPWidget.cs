/*
 * Hides the HP widget when the local robot type is 0 or 5 and shows it otherwise. The rule is
 * applied at start and again whenever the polled type changes.
 */
using UnityEngine;

public class HPWidget : MonoBehaviour
{
    public GameObject hpWidght;

    private ClientDataManager m_data;
    int robotType;

    // Use this for initialization
    void Start()
    {
        m_data = ClientDataManager.Instance;
        robotType = m_data.rdata.robotType;
        if (robotType == 5 || robotType == 0)
        {
            hpWidght.SetActive(false);
        }
        else
        {
            hpWidght.SetActive(true);
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Comparing with the cached type keeps SetActive from running every frame.
        if(robotType != m_data.rdata.robotType)
        {
            robotType = m_data.rdata.robotType;
            if (robotType == 5 || robotType == 0)
            {
                hpWidght.SetActive(false);
            }
            else
            {
                hpWidght.SetActive(true);
            }
        }
    }
}
