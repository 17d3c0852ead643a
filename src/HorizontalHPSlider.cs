/*
 * Draws one team's base panel, chosen by teamID, from ClientDataManager.Instance every frame. The
 * panel holds base HP with a breathing fade at low HP, an under-attack message for the local team,
 * a shield bar, airplane status, guard status and the college icon. Base HP comes from
 * robotsData[8] for team 1 and robotsData[18] for team 2, and the other parts read the red or blue
 * fields of sundryInfo. The HP bar and the breathing check run only when current or max HP
 * changes.
 */
using UnityEngine;
using DG.Tweening;

public class HorizontalHPSlider : MonoBehaviour
{	
	public byte teamID;
	public GameObject guard;
	public GameObject airPlane;
	public GameObject Shield;
	public GameObject guardInfo;
	public GameObject guardTime;
	public UILabel guardTimeLabel;
	public UISprite collegeIcon;
	public UISprite shieldEmpty;
	public UISprite shieldSlide;
	public UISprite shielEffect;
	public UILabel baseValue;
	public UISprite baseSlider;
	public UISprite airplane;
	public UISprite airplaneEnergy;
	public UILabel airplaneBullets;
	public UISprite airplaneBulletsBG;	
	public UILabel guardBullets;	
	
	private Tween bloodTween;
	private ClientDataManager m_data;
	
	INotifier notifier;
	
	private int m_curHP;
	private int m_fixHP;
	/// <summary>
	/// Last base HP seen by UpdateMessage. It is separate from m_curHP, so the alert logic keeps
	/// its own baseline.
	/// </summary>
	private int tempHp;
	private float time;
	private bool m_isBreathEffect;
	
	void Start ()
	{
		m_curHP = 0;
		m_fixHP = 0;	
		baseValue.text = "0";
		baseSlider.fillAmount = 0;		
		// time counts seconds since the last under-attack message; starting it at 10 lets the
		// first HP drop alert straight away.
		time = 10;		
		m_data = ClientDataManager.Instance;
		
	}
	
	void Update ()
	{		
		UpdateHP();
		UpdateGuard();
		UpdateMessage();
		UpdateAirplane();
		UpdateSchoolIcon();
		UpdateDefenseLabel();
	}	

	private void UpdateHP()
	{
		// teamID is expected to be 1 or 2. Any other value leaves robot null, and the member
		// access below then throws.
		RobotUIData robot = null;
		if(teamID == 1)
		{
			robot = m_data.robotsData[8];			
		}
		if(teamID == 2)
		{
			robot = m_data.robotsData[18];			
		}
		
		if(m_curHP == robot.curHP && m_fixHP == robot.fixHP)
		{
			return;
		}
		
		m_curHP = robot.curHP;
		m_fixHP = robot.fixHP;
	
		// A zero current or max HP shows "0" and an empty bar without dividing. Otherwise the fill
		// is, for example, 1000/2000 = 0.5.
		if(m_curHP == 0 || m_fixHP == 0)
		{
			baseValue.text = "0";
			baseSlider.fillAmount = 0;
		}
		else
		{						
			baseValue.text = string.Empty + m_curHP;			
			baseSlider.fillAmount = (float)robot.curHP/robot.fixHP;
		}
		
		// The breathing effect is rechecked only after an HP change, because the early return
		// above skips this call otherwise.
		CheckBreathEffect();
	}
	
	private void UpdateMessage()
	{
		// Only the local client's own team runs this alert.
		if(teamID == m_data.ClientTeamID)
		{
			RobotUIData robot = null;
			if(m_data.ClientTeamID == 1)
			{
				robot = m_data.robotsData[8];			
			}
			if(m_data.ClientTeamID == 2)
			{
				robot = m_data.robotsData[18];			
			}
			time += Time.deltaTime;
	
			if( tempHp != robot.curHP)
			{
				// The alert needs a drop in HP, at least 10 seconds since the last alert, and an
				// HP above zero. For example, a drop from 2000 to 1950 at time 12 alerts and
				// resets time to 0, while another drop at time 3 only updates tempHp.
				if(tempHp > robot.curHP && time>=10 && robot.curHP!=0)
				{
					tempHp = robot.curHP;
					time =0 ;

	                MessageWidget.Show(LanguageManager.GetString("我方基地正在被攻击"),MessageWidget.COLOR_RED,true);
				}
				tempHp = robot.curHP;
			}
		}		
	}
	
	private void UpdateDefenseLabel()
	{		
		if(teamID == 1)
		{
			if(m_data.sundryInfo.redHasShield == true)
			{
				Shield.gameObject.SetActive(true);
				if(m_data.sundryInfo.redShield == 0)
				{
					shieldSlide.spriteName = string.Empty;
					shielEffect.spriteName = string.Empty;
				}
				else
				{
					shieldSlide.spriteName = "shield_full";
					shielEffect.spriteName = "base_hp_shield_red";
					// Shield fill divides by 50, so a shield of 25 gives 0.5. A zero shield clears
					// both sprites instead.
					shieldSlide.fillAmount = (float)m_data.sundryInfo.redShield/50f;
				}
			}
			else
			{
				Shield.gameObject.SetActive(false);
			}

		}
		if(teamID == 2)
		{
			if(m_data.sundryInfo.blueHasShield == true)
			{
				Shield.gameObject.SetActive(true);
				if(m_data.sundryInfo.blueShield == 0)
				{
					shieldSlide.spriteName = string.Empty;
					shielEffect.spriteName = string.Empty;
				}
				else
				{
					shieldSlide.spriteName = "shield_full";
					shielEffect.spriteName = "base_hp_shield_blue";
					shieldSlide.fillAmount = (float)m_data.sundryInfo.blueShield/50f;
				}
			}	
			else
			{
				Shield.gameObject.SetActive(false);
			}
		}
	}	
	
	private void UpdateAirplane()
	{		
		bool hasAirplane = false;
		bool powerOn = false;
		bool alive = false;
		int bullets = 0;
		int energy = 0;
		float shoottime = 0;
		string str = string.Empty;
	
		if(teamID == 1)
		{
			str = "bullets_airplane_red";

			hasAirplane = m_data.sundryInfo.redHasAirplane;
			powerOn = m_data.sundryInfo.redAirplanePowerOn;
			energy = m_data.sundryInfo.redAirplaneEnergy;
			bullets = m_data.sundryInfo.redAirplaneBullets;
			alive = m_data.sundryInfo.redAirplaneAlive;
			shoottime = m_data.sundryInfo.redAirplaneShootime;
		}
		if(teamID == 2)
		{
			str = "bullets_airplane_blue";

			hasAirplane = m_data.sundryInfo.blueHasAirplane;
			powerOn = m_data.sundryInfo.blueAirplanePowerOn;
			energy = m_data.sundryInfo.blueAirplaneEnergy;
			bullets = m_data.sundryInfo.blueAirplaneBullets;
			alive = m_data.sundryInfo.blueAirplaneAlive;
			shoottime = m_data.sundryInfo.blueAirplaneShootime;
		}
		
		if(hasAirplane)
		{
			airPlane.SetActive(true);
			if(alive)
			{
				// When powered on, the bar shows the remaining shoot time over
				// fixAirplaneShootime, and the bullet count is displayed.
				if(powerOn)
				{
					airplane.color = Color.green;
					airplaneEnergy.spriteName = "energy_green";
					airplaneEnergy.MakePixelPerfect();
					airplaneBullets.text = bullets+string.Empty;
					airplaneBulletsBG.spriteName = str;
					airplaneEnergy.fillAmount = shoottime /m_data.sundryInfo.fixAirplaneShootime;
					
				}
				else
				{
					// When not powered, full energy (equal to a non-zero max) shows a green full
					// bar; anything else shows a white bar at energy over max, for example 30/120
					// = 0.25.
					if(energy == m_data.sundryInfo.fixAirplaneEnergy && m_data.sundryInfo.fixAirplaneEnergy != 0)
					{
						airplane.color = Color.green;	
						airplaneEnergy.spriteName = "energy_green";
						airplaneEnergy.MakePixelPerfect();
						airplaneBullets.text = string.Empty;
						airplaneEnergy.fillAmount = 1;
					}
					else
					{
						airplane.color = Color.white;
						airplaneEnergy.spriteName = "energy_white";
						airplaneBullets.text = string.Empty;
						airplaneBulletsBG.spriteName = string.Empty;
						airplaneEnergy.fillAmount = (float)energy / (float)m_data.sundryInfo.fixAirplaneEnergy;
					}
				}
			}
			else
			{
				// A dead airplane shows zero bullets, an empty bar and a grey icon.
				airplaneBullets.text = "0";
				airplaneEnergy.fillAmount =0 ;
				airplane.color = Color.gray;
			}
		}
		else
		{
			airPlane.SetActive(false);
		}
	}
	
	private void UpdateGuard()
	{		
		if(teamID == 1)
		{
			if(m_data.sundryInfo.redHasGuard)
			{
				guard.SetActive(true);
				guardInfo.SetActive(true);
				guardTime.SetActive(false);
				guardBullets.text = m_data.sundryInfo.redGuardBullets+string.Empty;
			}
			else
			{
				guardInfo.SetActive(false);
				
				// The cast to int truncates, so 12.7 seconds shows "12s". A value of -1 hides the
				// whole guard panel.
				int defenceTime = (int)m_data.sundryInfo.curRedDefenceTime;			
				if(defenceTime != -1)
				{
					guard.SetActive(true);
					guardTime.SetActive(true);
					guardTimeLabel.text = defenceTime+"s";
				}
				else
				{
					guard.SetActive(false);
				}
			}
		}
		if(teamID == 2)
		{
			if(m_data.sundryInfo.blueHasGuard)
			{
				guard.SetActive(true);
				guardInfo.SetActive(true);
				guardTime.SetActive(false);
				guardBullets.text = m_data.sundryInfo.blueGuardBullets+string.Empty;
			}
			else
			{
				guardInfo.SetActive(false);
				
				int defenceTime = (int)m_data.sundryInfo.curBlueDefenceTime;			
				if(defenceTime != -1)
				{
					guard.SetActive(true);
					guardTime.SetActive(true);
					guardTimeLabel.text = defenceTime+"s";
				}
				else
				{
					guard.SetActive(false);
				}
			}		
		}			
	}

	private void UpdateSchoolIcon()
	{
		string redName = m_data.teamInfos[0].college_name;
		string blueName = m_data.teamInfos[1].college_name;	
		if(teamID == 1)
		{
			// The icon uses a sprite named after the college if the icon's atlas has one, and
			// otherwise falls back to the team's default sprite.
			UISpriteData data = collegeIcon.atlas.GetSprite(redName);
			if(data == null)
			{
				collegeIcon.spriteName = "college_red";
			}
			else 
			{
				collegeIcon.spriteName = data.name;
			}
		}
		if(teamID == 2)
		{
			UISpriteData data = collegeIcon.atlas.GetSprite(blueName);
			if(data == null)
			{
				collegeIcon.spriteName = "college_blue";
			}
			else 
			{
				collegeIcon.spriteName = data.name;
			}
		}		
	}
	
	private void CheckBreathEffect()
	{		
		// m_isBreathEffect keeps this to a single start per entry into (0, 0.2]; a zero or higher
		// fill stops the effect only if it is running.
		if(baseSlider.fillAmount > 0f && baseSlider.fillAmount <= 0.2f && m_isBreathEffect == false)
		{
			m_isBreathEffect = true;
			SetBreathEffect(true);
		}
		else if(baseSlider.fillAmount == 0 || baseSlider.fillAmount > 0.2f)
		{
			if(m_isBreathEffect == true)
			{
				m_isBreathEffect = false;
				SetBreathEffect(false);
			}
		}		
	}
	
	private void SetBreathEffect(bool isOn)
	{
		if(isOn)
		{	
			if (bloodTween != null)
			{
				bloodTween.Kill();
				bloodTween = null;
			}
			// Any earlier tween is killed first, so there is never more than one looping fade on
			// baseSlider.
			bloodTween = baseSlider.DoFade( 0.5f, 0.3f).SetLoops(-1,LoopType.Yoyo);			
		}
		else
		{
			if (bloodTween != null)
			{
				bloodTween.Kill();
				bloodTween = null;
			}
			SetAlpha(1f);
		}
	}
	
	private void SetAlpha (float value)
    {
        // Color is a struct, so the alpha is set on a copy that is then assigned back.
        Color old = baseSlider.color;
        old.a = value;
        baseSlider.color = old;
    }	
}
