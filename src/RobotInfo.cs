/*
 * Shows the local robot's level number and experience fill, and spawns a level-up effect when the
 * level rises during normal play. Update compares rdata's level, robot ID and experience with
 * cached copies and touches the UI only on a difference.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
//! 经验值与等级显示组件
public class RobotInfo : MonoBehaviour {
    //! 初始化等级与数据引用
    void Start () 
	{
        // The cache starts at 255, so the first Update sees a change and draws the initial state
        // unless the level really is 255.
        this.m_level = 255;
        this.m_dataMgr=ClientDataManager.Instance;
    }

	// Update is called once per frame
	void Update () {
        if (m_level != m_dataMgr.rdata.level)
        {
            bool isChangeCurRobotId = false;
            if(m_curRobotId != m_dataMgr.rdata.robotID)
            {
                //这一帧级别可能由0变成正常级别且m_level已修改（确保UI灯显示）
                isChangeCurRobotId = true;
                m_curRobotId = m_dataMgr.rdata.robotID;
            }
            int level = m_level;
            m_level = m_dataMgr.rdata.level;
            if(m_level == 0)
            {
                ShowExpAndLevel(false);
            }
            if (m_level != 0)
            {
                ShowExpAndLevel(true);
                // The effect plays only for a real rise on the same robot. A rise from 1 to 2
                // spawns it, but a rise from 0 to 2, or one that comes with a robot ID switch,
                // does not.
                if (m_level > level&&level!=0&&!isChangeCurRobotId)
                {
                    //不在初始化中且不在range_leve为0且正常升级
                    Instantiate(LevelUp,transform.parent.parent);
                }
            }
            levelText.text = ""+ m_level;
        }

        else if(m_curRobotId != m_dataMgr.rdata.robotID)
        {
            m_curRobotId = m_dataMgr.rdata.robotID;
        }



        if (m_exp != m_dataMgr.rdata.exp)
        {
            m_exp = m_dataMgr.rdata.exp;

            // A zero threshold empties the bar rather than dividing by zero. m_exp is a float, so
            // 30 of 120 gives 0.25.
            if (this.m_dataMgr.rdata.levelUpExp != 0)
            {
                ExpSlider.fillAmount = m_exp / this.m_dataMgr.rdata.levelUpExp;
            }
            else
            {
                ExpSlider.fillAmount = 0;
            }
        }
   }

    //-- comment: 用来ban下显示经验条和等级  
    private void ShowExpAndLevel(bool bShow)
    {
        if (bShow == true)
        {
            this.levelText.enabled = true;
            this.ExpSlider.enabled = true;
            this.OutFrame.enabled = true;
        }
        else
        {
            this.levelText.enabled = false;
            this.ExpSlider.enabled = false;
            this.OutFrame.enabled = false;
        }
    }

	public Text levelText;
	public GameObject LevelUp;
	public Image ExpSlider;
    public Image OutFrame;

	private byte m_level;
    private int m_curRobotId = -1;
	private float m_exp;
	private ClientDataManager m_dataMgr;
}
