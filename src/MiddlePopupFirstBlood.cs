/*
 * Shows a one-off first-kill banner. PreSetFirstBlood, called by the spawner right after
 * instantiation, picks the text, colours and frame sprite by which side lost the robot. Start then
 * fades everything in from transparent and removes the object. Awake fetches the data manager
 * because it runs inside Instantiate, before that call, while Start waits for the next frame.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class MiddlePopupFirstBlood : MonoBehaviour
{
	// Use this for initialization
	void Start ()
    {
        // PreSetFirstBlood has already chosen the RGB by now, so only alpha is zeroed, making the
        // fade start from invisible.
        imgFrame.color = new Color(imgFrame.color.r, imgFrame.color.g, imgFrame.color.b, 0);
        textMain.color = new Color(textMain.color.r, textMain.color.g, textMain.color.b, 0);
        textDetail.color = new Color(textDetail.color.r, textDetail.color.g, textDetail.color.b, 0);

        textDetail.DOFade(1, 2);
        textMain.DOFade(1, 2);
        imgFrame.DOFade(1, 2);

        // The fade takes 2 seconds, so the banner stays fully visible for the remaining 2 seconds.
        Destroy(gameObject, 4);
	}

	void Awake()
	{
		m_data = ClientDataManager.Instance;
	}

	/// <summary>
	/// IDs 1–8 show as R plus the ID, and larger IDs as B plus the ID minus 10 (13 becomes B3).
	/// Whether that side counts as friend or enemy depends on the client's team.
	/// </summary>
	public void PreSetFirstBlood(int deathRobotID)
	{
		//1、根据参数检查参数的合法性
		if (deathRobotID <= 0 || deathRobotID > 20) 
		{
			return;
		}

		if (m_data.ClientTeamID == 0) 
		{
			return;
		}

		string strMain = String.Empty;
		string strDetail = String.Empty;
		Sprite sptemp = null;

		if (m_data.ClientTeamID == 1) 
		{
			if (deathRobotID <= 8) 
			{
				strMain = "敌方获得一血";
				strDetail = "我方R" + deathRobotID + "被摧毁";
				sptemp = spFirstBloodEnemy;

				this.textMain.color = colorEnemyMainText;
				this.textDetail.color = colorEnemyDetailText;
			} 
			else
			{
				strMain = "我方获得一血";
				strDetail = "敌方B" + (deathRobotID - 10) + "被摧毁";
				sptemp = spFirstBloodFriend;

				this.textMain.color = colorFriendMainText;
				this.textDetail.color = colorFriendDetailText;
			}
		}

		if (m_data.ClientTeamID == 2) 
		{
			if (deathRobotID <= 8) 
			{
				strMain = "我方获得一血";
				strDetail = "敌方R" + deathRobotID + "被摧毁";
				sptemp = spFirstBloodFriend;

				this.textMain.color = colorFriendMainText;
				this.textDetail.color = colorFriendDetailText;
			} 
			else 
			{
				strMain = "敌方获得一血";
				strDetail = "我方B" + (deathRobotID - 10) + "被摧毁";
				sptemp = spFirstBloodEnemy;

				this.textMain.color = colorEnemyMainText;
				this.textDetail.color = colorEnemyDetailText;
			}
		}

		textMain.text = strMain;
		textDetail.text = strDetail;
		imgFrame.sprite = sptemp;
	}

	//--comment: 画布上 可编辑属性
	public Image imgFrame;
	public Text textMain;
	public Text textDetail;

	public Color colorFriendMainText;
	public Color colorFriendDetailText;

	public Color colorEnemyMainText;
	public Color colorEnemyDetailText;

	public Sprite spFirstBloodFriend;
	public Sprite spFirstBloodEnemy;

	//--comment: 引用的其他对象
	private ClientDataManager m_data;
}
