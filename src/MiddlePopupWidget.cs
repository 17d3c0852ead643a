/*
 * Hub for centre-screen popups. Start creates one persistent warning child that ShowWarning
 * reuses. Each first-blood or item popup is a fresh prefab instance that configures and destroys
 * itself. Every frame it polls the red and blue rune status and raises a popup when the client's
 * own side changes to a triggering value.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class MiddlePopupWidget : MonoBehaviour
{

	// Use this for initialization
	void Start ()
	{ 
		m_data = ClientDataManager.Instance;

		// The child is parented without keeping world position, so it sits in this widget's
		// layout. ShowWarning depends on this field, so it is usable only after Start has run.
		this.middleWarning = Instantiate(prefPopupWarning, transform, false).GetComponent<MiddlePopupWarning> ();
	}

	// Update is called once per frame
	void Update () 
	{
        this.UpdateRuneState ();
	}

	public void ShowWarning(string strMain, string strSub) 
	{
		middleWarning.PlayEffectOnce (strMain, strSub);
	}

	public void ShowFirstBlood(int deathRobotID)
	{
		MiddlePopupFirstBlood middleFirstBlood = Instantiate(prefPopupFirstBlood, transform, false).GetComponent<MiddlePopupFirstBlood> ();
		middleFirstBlood.PreSetFirstBlood (deathRobotID);
	}

	//-- 显示小能量机关
	public void ShowSmallAttackRune() 
	{
        MiddlePopupItem middleItem = Instantiate(prefPopupItem, transform, false).GetComponent<MiddlePopupItem>();
        middleItem.PreSetSprite("SmallAttackRune");
	}

	//-- 显示大能量机关
	public void ShowBigAttackRune()
    {
        MiddlePopupItem middleItem = Instantiate(prefPopupItem, transform, false).GetComponent<MiddlePopupItem>();
        middleItem.PreSetSprite("BigAttackRune");
    }

    //--comment: 显示回血
	public void ShowBonusRecover()
	{
        MiddlePopupItem middleItem = Instantiate(prefPopupItem, transform, false).GetComponent<MiddlePopupItem>();
        middleItem.PreSetSprite("BonusRecover");
    }

    //--comment: 显示防御加成
    public void ShowBonusDefense()
    {
        MiddlePopupItem middleItem = Instantiate(prefPopupItem, transform, false).GetComponent<MiddlePopupItem>();
        middleItem.PreSetSprite("BonusDefense");
    }



	//--comment: 更新能量机关状态
	private void UpdateRuneState() 
	{
		int curStatus;

		// Index 0 is tracked as red and index 1 as blue. The stored status starts at 0, so a
		// nonzero status present on the first frame counts as a change.
		curStatus = m_data.attackRuneStatus [0].status;
		if (redRuneStatus != curStatus)
        {
			redRuneStatus = curStatus;
            if (m_data.ClientTeamID == 1)
            {
                // Only a change into 3 or 7 shows anything: 3 shows the small-rune popup and 7 the
                // big-rune one. Staying at the same value shows nothing more.
                if (redRuneStatus == 3)
                {
                    this.ShowSmallAttackRune();
                }
                else if (redRuneStatus == 7)
                {
                    this.ShowBigAttackRune();
                }
            }
		}

		curStatus = m_data.attackRuneStatus [1].status;
		if (this.blueRuneStatus != curStatus)
        {
			blueRuneStatus = curStatus;
            if (m_data.ClientTeamID == 2)
            {
                if (blueRuneStatus == 3)
                {
                    this.ShowSmallAttackRune();
                }
                else if (blueRuneStatus == 7)
                {
                    this.ShowBigAttackRune();
                }
            }
		}

	}



	//-- 引用的对象
	private ClientDataManager m_data;

	//-- 属性
	public GameObject prefPopupItem;
	public GameObject prefPopupFirstBlood;
	public GameObject prefPopupWarning;

	//-- 中间弹出提示
	private MiddlePopupWarning middleWarning;

	private int redRuneStatus;
	private int blueRuneStatus;
}
