/*
 * Shows the match countdown from ClientDataManager as minutes:seconds during fighting and falls
 * back to 0:00 otherwise.
 */
using UnityEngine;

public class GameTimeWidget : MonoBehaviour
{
	public UILabel time;
	
	private ClientDataManager m_data;
	private int m_seconds;
	
	void Start ()
	{
		m_seconds = 0;
		time.text = "0:00";
		m_data = ClientDataManager.Instance;
	}
	
	void Update ()
	{
		if(m_data.GameProgressStatus == GameStatus.GAME_STATUS_FIGHTING)
		{
			if(m_seconds != m_data.GameCountDownTime)
			{
				m_seconds = m_data.GameCountDownTime;
				SetTime(m_seconds);
			}			
		}
		else
		{
			if(m_seconds == 0)
			{
				return;
			}
			m_seconds = 0;
			SetTime(m_seconds);
		}		
	}
	
	public void SetTime(int seconds)
	{
		m_seconds = seconds;
		// The value is split into minutes and two-digit seconds, so 125 reads "2:05".
		time.text = string.Format("{0}:{1:D2}", seconds/60, seconds%60);		
	}
	
}
