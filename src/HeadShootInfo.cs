/*
 * Keeps one robot's HUD slot in step with ClientDataManager.Instance by polling
 * robotsData[robotid] every frame. It updates the HP bar, frame tint, level badge, head portrait,
 * foul marker, revive countdown and a blinking low-HP overlay. SetSlotBaseInfo picks the robot and
 * sets its shown number; until it is called, robotid is 0. Each step compares cached values with
 * the data, and a disconnected robot or a LoginStatus other than 1 drives the slot to grey or
 * empty.
 */
using UnityEngine;
using DG.Tweening;

public class HeadShootInfo : MonoBehaviour 
{	
	public UILabel robotId;
	public UISprite robotHead;	
	public UISprite robotHP;	
	public UISprite robotHPGB;	
	public UISprite robotBG;
	public UISprite robotBan;
	public UILabel robotRebornTime;
	public UISprite robotHPLow;
	public Transform transform_level;

	public UIAtlas grayAtlas;
	public UIAtlas redAtlas;	
	public UIAtlas blueAtlas;
	public UIAtlas otherAtlas;
	public GameObject prefab_level1;
	public GameObject prefab_level2;
	public GameObject prefab_level3;
	
	private GameObject level;

	private bool bBlink;
	private float hpPercent;
	
	private ClientDataManager m_data;

	private byte m_level;
	private int cur_hp = -1;
	private int fix_hp = -1;
	private int robotid;
	private int robotType;
	private float remaindReviveTime;
	
	private Tween hpTween;
	
	void Start ()
	{
		m_data = ClientDataManager.Instance;
		robotRebornTime.text = string.Empty;
		robotHPLow.color = new Color(1f,1f,1f,0f);
	}
	
	void Update () 
	{			
		// UpdateFrame reads the cur_hp that UpdateHP has just cached, so these two calls must keep
		// this order.
		UpdateHP();
		UpdateFrame();
		UpdateLevel();
		UpdateHead();
		UpdateTureHeathImage();
		UpdateShowCountDown();
		LowHpBlink();
	}
	
	void OnDestroy()
	{
		// The low-HP blink loops for good; it ends with the slot.
		if (hpTween != null)
		{
			hpTween.Kill();
			hpTween = null;
		}
	}

	private void LowHpBlink()
	{
		// Zero max or current HP ends any blink and hides the overlay; returning here also avoids
		// the division below when the max is zero.
		if(m_data.robotsData[robotid].fixHP == 0 || m_data.robotsData[robotid].curHP == 0)
		{
			robotHPLow.color = new Color(1f,1f,1f,0f);
			if (hpTween != null)
			{
				hpTween.Kill();
				hpTween = null;
			}
			bBlink = false;
			return;
		}
		
		hpPercent = (float)m_data.robotsData[robotid].curHP/m_data.robotsData[robotid].fixHP;
		// The blink starts only for a ratio in (0, 0.2], for example 30/150 = 0.2. bBlink prevents
		// a new looping tween every frame, and the blink ends once the ratio goes above 0.2.
		if(!bBlink && hpPercent <= 0.2f && hpPercent > 0)
		{
			bBlink = true;
			robotHPLow.color = new Color(1f,1f,1f,1f);
			if (hpTween != null)
			{
				hpTween.Kill();
				hpTween = null;
			}
			// SetLoops(-1) with Yoyo keeps the fade going back and forth until one of the Kill
			// calls stops it.
			hpTween = robotHPLow.DoFade(0.3f, 1f).SetLoops(-1,LoopType.Yoyo);			
		}
		else if(bBlink)
		{
			if( hpPercent < 0 || hpPercent > 0.2f)
			{
				robotHPLow.color = new Color(1f,1f,1f,0f);
				if (hpTween != null)
				{
					hpTween.Kill();
					hpTween = null;
				}
				bBlink = false;
			}
		}
	}
	
	private void UpdateShowCountDown()
	{
		if(m_data.robotsData[robotid].robotStatus.deathSubState == ProtoDef.RobotDeathSubState.RDS_DEAD)
		{
			robotRebornTime.gameObject.SetActive(true);
			if(remaindReviveTime != m_data.robotsData[robotid].remaindReviveTime)
			{
				remaindReviveTime = m_data.robotsData[robotid].remaindReviveTime;
			}
			if(remaindReviveTime <= 0)
			{
				remaindReviveTime = 0f;
			}
			// The shown value is the remaining revive time rounded up and floored at zero, so 2.1
			// reads "3".
			robotRebornTime.text = Mathf.Ceil(remaindReviveTime).ToString();			
		}
		else 
		{
			robotRebornTime.gameObject.SetActive(false);
		}
	}
	
	private void UpdateHP()
	{
		// Forcing cur_hp to 0 while fix_hp stays cached makes the comparison below fail after
		// reconnection, so the bar is recomputed.
		if(!m_data.robotsData[robotid].robotStatus.connState || m_data.LoginStatus != 1)
		{
			cur_hp = 0;
			robotHP.fillAmount = 0f;
			return;
		}
		
		if(cur_hp == m_data.robotsData[robotid].curHP && fix_hp == m_data.robotsData[robotid].fixHP)
		{
			return;
		}
		cur_hp = m_data.robotsData[robotid].curHP;
		fix_hp = m_data.robotsData[robotid].fixHP;
		if(cur_hp == 0 || m_data.robotsData[robotid].fixHP == 0)
		{
			robotHP.fillAmount = 0f;
		}
		else
		{
			// The bar is current over max, for example 300/400 = 0.75; robot type 5 then always
			// shows an empty bar.
			robotHP.fillAmount = (float)cur_hp / m_data.robotsData[robotid].fixHP;
		}
		if(m_data.robotsData[robotid].robotType == 5)
		{
			robotHP.fillAmount = 0f;
		}
	}
	
	private void UpdateFrame()
	{
		if(!m_data.robotsData[robotid].robotStatus.connState || m_data.LoginStatus != 1)
		{
			robotBG.color = Color.gray;
			return ;
		}
		
		if(cur_hp == 0)
		{
			robotBG.color = Color.gray;
		}
		else
		{
			robotBG.color = Color.white;
		}
	}
	
	private void UpdateLevel()
	{
		if(!m_data.robotsData[robotid].robotStatus.connState || m_data.LoginStatus != 1)
		{
			if(level != null)
				Destroy(level);			
			// Zeroing m_level means the badge is instantiated again on reconnection, even at an
			// unchanged level.
			m_level = 0;
			return;
		}
		if(m_level == m_data.robotsData[robotid].level)
		{
			return;			
		}
		m_level = m_data.robotsData[robotid].level;
		if(level != null)
			Destroy(level);
		// The previous badge is destroyed before the switch, so levels other than 1, 2 or 3 show
		// no badge.
		switch(m_level)
		{
		case 1:
			level = Instantiate(prefab_level1,transform_level,false);
			break;
		case 2:
			level = Instantiate(prefab_level2,transform_level,false);
			break;
		case 3:
			level = Instantiate(prefab_level3,transform_level,false);
			break;
		}	
	}
	
	/// <summary>
	/// The portrait reads curHP straight from the data rather than the cur_hp cache.
	/// </summary>
	private void UpdateHead()
	{
		if(!m_data.robotsData[robotid].robotStatus.connState || m_data.LoginStatus != 1)
		{
			robotHead.atlas = grayAtlas;
			robotHead.spriteName = "No_connection";
			return ;
		}
		
		// At zero HP the portrait switches to grayAtlas. Type 128 and unlisted types keep their
		// old sprite name, even though the atlas has changed.
		if(m_data.robotsData[robotid].curHP == 0)
		{
			robotHead.atlas = grayAtlas;
			switch(m_data.robotsData[robotid].robotType)
			{
			case 2:
				robotHead.spriteName = "Gray_hero_head";
				break;
			case 1:
				robotHead.spriteName = "Gray_infantry_head";
				break;		
			case 3:
				robotHead.spriteName = "Gray_sapper_head";
				break;	
			case 4:
				robotHead.spriteName = "Gray_sentry_head";
				break;	
			case 5:
				robotHead.spriteName = "Gray_plane_head";
				break;
			case 128:
				break;
			}
		}
		else
		{
			// Ids below 10 use redAtlas and the rest use blueAtlas. On the red side, types 4 and 5
			// reuse the red infantry sprite.
			if(robotid<10)
			{
				robotHead.atlas = redAtlas;
				switch(m_data.robotsData[robotid].robotType)
				{
				case 2:
					robotHead.spriteName = "robot_head_hero_red";
					break;
				case 1:
					robotHead.spriteName = "robot_head_infantry_red";
					break;		
				case 3:
					robotHead.spriteName = "robot_head_sapper_red";
					break;
				case 4:
					robotHead.spriteName = "robot_head_infantry_red";
					break;	
				case 5:
					robotHead.spriteName = "robot_head_infantry_red";
					break;
				case 128:
					break;
				}
			}
			else
			{
				robotHead.atlas = blueAtlas;
				switch(m_data.robotsData[robotid].robotType)
				{
				case 2:
					robotHead.spriteName = "Blue_hero_head";
					break;
				case 1:
					robotHead.spriteName = "Blue_infantry_head";
					break;		
				case 3:
					robotHead.spriteName = "Blue_sapper_head";
					break;		
				case 4:
					robotHead.spriteName = "Blue_sentry_head";
					break;
				case 5:
					robotHead.spriteName = "Blue_plane_head" ;
					break;
				case 128:
					break;
				}
			}
		}			
	} 
	
	private void UpdateTureHeathImage()
	{
		// robotBan is shown only for a logged-in, connected, joined robot that is not surviving
		// and is in RDS_FOULING; it is null-checked so the widget is optional.
		if(m_data.LoginStatus != 1 || !m_data.robotsData[robotid].robotStatus.connState || !m_data.robotsData[robotid].robotStatus.joinState)
		{
			if(robotBan != null)
			{
				robotBan.gameObject.SetActive(false);
			}
			return;
		}
		
		if(!m_data.robotsData[robotid].robotStatus.survivalState)
		{		
			if(m_data.robotsData[robotid].robotStatus.deathSubState == ProtoDef.RobotDeathSubState.RDS_FOULING)
			{
				if(robotBan != null)
				{
					robotBan.gameObject.SetActive(true);
				}
			}
			else
			{
				if(robotBan != null)
				{
					robotBan.gameObject.SetActive(false);
				}
			}
		}
		else 
		{
			if(robotBan != null)
			{
				robotBan.gameObject.SetActive(false);
			}
		}		
	}	
	
	public void SetSlotBaseInfo(int _robotid)
	{
		robotid = _robotid;
		// Ids from 10 upward are shown minus 10, so 17 displays "7".
		if(robotid < 10)
		{
			robotId.text = string.Empty+robotid;
		}
		else 
		{
			robotId.text = string.Empty+(robotid-10);
		}

	}	
}
