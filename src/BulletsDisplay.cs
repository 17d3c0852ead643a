using UnityEngine;

public class BulletsDisplay : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
	{
		m_data = ClientDataManager.Instance;
		this.textBullets.text = null;

		textUnit.text = LanguageManager.GetString("发弹量");
	}
	
	// Update is called once per frame
	void Update () 
	{
		//--在机器人触发异常时，清空发弹量显示
		if (!m_data.rdata.robotStatus.connState)
		{
			// Disconnected robots show no count.
			textBullets.text = null;
			return;
		}

		// Gun type 0 shows the small-ammo count and 1 the golf count. Other values leave the text
		// unchanged.
		if (m_data.gunType == 0)
		{
			this.textBullets.text = m_data.rdata.bulletSum.ToString() + "pcs";
		} 
		else if (m_data.gunType == 1)
		{
			this.textBullets.text = m_data.rdata.golfSum.ToString() + "pcs";
		}
	}

	//on editor
	public UILabel textBullets;

	[TranslateText]
	public UILabel textUnit;

	//other public object
	ClientDataManager m_data;
}
