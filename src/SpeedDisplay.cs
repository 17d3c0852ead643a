/*
 * Shows the projectile speed for the selected gun type and turns it red above a threshold. The
 * readout is cleared while the robot is disconnected.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class SpeedDisplay : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
	{
		m_data = ClientDataManager.Instance;
		this.textSpeed.text = null;

		this.textUnit.text = LanguageManager.GetString("射速");
	}
	
	// Update is called once per frame
	void Update () 
	{
		//--在机器人触发异常时，清空射速显示
		if (!m_data.rdata.robotStatus.connState)
		{
			textSpeed.text = null;

			return;
		}

		// Robot type 5 with gun type 0 uses a fixed 30 m/s threshold and a pale blue normal
		// colour. Every other case compares against that gun's fixed speed and uses white.
		if (m_data.rdata.robotType == 5 && m_data.gunType == 0) {
			if (m_data.rdata.smallSpeed > 30f) {
				this.textSpeed.color = Color.red;
			} else {
				this.textSpeed.color = new Color(191.0f / 255, 218.0f / 255, 226.0f / 255, 1.0f);
			}

			// F with no precision uses the culture's default decimal places, so 27.5 usually shows
			// as 27.50m/s.
			textSpeed.text = String.Format ("{0:F}m/s", m_data.rdata.smallSpeed);

		} else {
			if (m_data.gunType == 0) {
				if (m_data.rdata.smallSpeed > m_data.rdata.smallFixSpeed) {
					this.textSpeed.color = Color.red;
				} else {
					this.textSpeed.color = Color.white;
				}

				textSpeed.text = String.Format ("{0:F}m/s", m_data.rdata.smallSpeed);

			} else if (m_data.gunType == 1) {
				if (m_data.rdata.bigSpeed > m_data.rdata.bigFixSpeed) {
					this.textSpeed.color = Color.red;
				} else {
					this.textSpeed.color = Color.white;
				}

				textSpeed.text = String.Format ("{0:F}m/s", m_data.rdata.bigSpeed);
			}
		}
	}

	//on editor
	public UILabel textSpeed;

	[TranslateText]
	public UILabel textUnit;

	//other public object
	ClientDataManager m_data;
}
