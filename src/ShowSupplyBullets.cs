using UnityEngine;

public class ShowSupplyBullets : MonoBehaviour
{
    private ClientDataManager m_data;
 
    // Use this for initialization
    void Start ()
    {
        m_data = ClientDataManager.Instance;
    }
	
	// Update is called once per frame
	void Update ()
    {
        if (m_data.ClientTeamID == 1)
        {
            
            // Team 1 reads supply entry 1 and team 2 entry 3. Any other team leaves the label
            // unchanged.
            number.text = m_data.supplyStatus[1].usableBullets + string.Empty;
        }
        if(m_data.ClientTeamID ==2)
        {
            number.text = m_data.supplyStatus[3].usableBullets + string.Empty;
        }
        
    }

    //--comment： 编辑其上可赋值属性
    public UILabel number;

}
