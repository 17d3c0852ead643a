/*
 * Drives one robot's slot in an NGUI HUD. Each frame it reads robotsData[robotid] from
 * ClientDataManager.Instance and refreshes the number, HP bar, frame tint, level badge, head
 * background, foul marker, revive countdown, low-HP blink and type label. Most steps cache the
 * last value they drew (cur_hp, fix_hp, m_level, robotType) and touch widgets only when the data
 * differs. A disconnected robot, or a LoginStatus other than 1, sends each step to a grey or empty
 * state.
 */
using UnityEngine;
using DG.Tweening;

public class BlueHeadShootInfo : MonoBehaviour 
{	
	public UILabel robotId;
	public UISprite robotHP;	
	public UISprite robotHPGB;	
	public UISprite robotBG;
	public UISprite robotBan;
	public UILabel robotRebornTime;
	public UISprite robotHPLow;
	public Transform transform_level;
	public UILabel robotTypeLabel;

	public UIAtlas grayAtlas;
	public UIAtlas redAtlas;	
	public UIAtlas blueAtlas;
	public UIAtlas otherAtlas;
	public UIAtlas ZJSAtlas;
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
		// m_data is assigned only here, so every Update step depends on Start having run first;
		// the countdown text starts blank and the low-HP overlay fully transparent.
		m_data = ClientDataManager.Instance;
		robotRebornTime.text = string.Empty;
		robotHPLow.color = new Color(1f,1f,1f,0f);
	}
	
	void Update () 
	{			
		// UpdateHP must stay before UpdateFrame, because the frame tint reads the cur_hp cache
		// that UpdateHP writes, including the 0 it forces while disconnected.
		UpdateHP();
		UpdateFrame();
		UpdateLevel();
		UpdateTureHeathImage();
		UpdateShowCountDown();
		LowHpBlink();
		UpdateHead();
		UpdateRobotType();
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
	private void UpdateRobotType()
	{
		// The label changes only when the type changes. Types other than 1, 2 and 3 keep whatever
		// text the label already held, but robotType still records the new value, so the check
		// stops firing.
		if (robotType != m_data.robotsData[robotid].robotType)
		{
			robotType = m_data.robotsData[robotid].robotType;
			switch(robotType)
			{
			case 1:
				robotTypeLabel.text = LanguageManager.GetString("步兵");
				break;
			case 2:
				robotTypeLabel.text = LanguageManager.GetString("英雄");
				break;
			case 3:
				robotTypeLabel.text = LanguageManager.GetString("工程");
				break;
			default:
				
				break;
			}
		}
	}
	
	private void LowHpBlink()
	{
		// A zero max or current HP stops the blink and hides the overlay before the ratio is
		// computed, which also keeps the division below from using a zero divisor.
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
		// bBlink keeps the looping tween from being rebuilt every frame. For example, 40/200 = 0.2
		// starts the blink and 41/200 = 0.205 does not; once blinking, it stops only when the
		// ratio rises above 0.2.
		if(!bBlink && hpPercent <= 0.2f && hpPercent > 0)
		{
			bBlink = true;
			robotHPLow.color = new Color(1f,1f,1f,1f);
			if (hpTween != null)
			{
				hpTween.Kill();
				hpTween = null;
			}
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
			// The value is rounded up and clamped at zero, so 4.2 seconds left reads "5" and a
			// negative remainder reads "0".
			robotRebornTime.text = Mathf.Ceil(remaindReviveTime).ToString();			
		}
		else 
		{
			robotRebornTime.gameObject.SetActive(false);
		}
	}
	
	private void UpdateHP()
	{
		// While disconnected, cur_hp is forced to 0 but fix_hp is kept. After reconnecting, the
		// cache comparison below then fails and the bar is redrawn.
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
			// The fill is current over max, for example 150/600 = 0.25. Type 5 then overrides the
			// bar to empty.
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
			// Resetting m_level to 0 makes the badge rebuild on reconnection even when the level
			// itself did not change.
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
		// The old badge is destroyed first, so a level outside 1 to 3 leaves no badge under
		// transform_level.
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
	
	private void UpdateTureHeathImage()
	{
		// The foul marker shows only when logged in, connected, joined, not surviving and in
		// RDS_FOULING; every other case hides it. The null checks let a slot work without a
		// robotBan widget.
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
		// Ids below 10 display as they are, and ids of 10 and above display minus 10, so 13 shows
		// "3".
		if(robotid < 10)
		{
			robotId.text = string.Empty+robotid;
		}
		else 
		{
			robotId.text = string.Empty+(robotid-10);
		}

	}	

	private void UpdateHead()
	{
		if(!m_data.robotsData[robotid].robotStatus.connState || m_data.LoginStatus != 1)
		{
			robotBG.atlas = ZJSAtlas;
			robotBG.spriteName = "robot_head_blue_bg";
			return ;
		}
		
		// Ids below 10 take the red sprites and the rest take the blue ones, all from ZJSAtlas.
		// Types other than hero, infantry and engineer keep the previous sprite name.
		if(robotid<10)
		{
			robotBG.atlas = ZJSAtlas;
			switch(m_data.robotsData[robotid].robotType)
			{
			case ProtoDef.RobotType.ROBOT_HERO:
				robotBG.spriteName = "robot_head_red_hero";
				break;
			case ProtoDef.RobotType.ROBOT_INFANTRY:
				robotBG.spriteName = "robot_head_red_infantry";
				break;		
			case ProtoDef.RobotType.ROBOT_ENGINEER:
				robotBG.spriteName = "robot_head_red_sapper";
				break;		
			}
		}
		else
		{
			robotBG.atlas = ZJSAtlas;
			switch(m_data.robotsData[robotid].robotType)
			{
			case ProtoDef.RobotType.ROBOT_HERO:
				robotBG.spriteName = "robot_head_blue_hero";
				break;
			case ProtoDef.RobotType.ROBOT_INFANTRY:
				robotBG.spriteName = "robot_head_blue_infantry";
				break;		
			case ProtoDef.RobotType.ROBOT_ENGINEER:
				robotBG.spriteName = "robot_head_blue_sapper";
				break;		
			}
		}
	} 
	
}
