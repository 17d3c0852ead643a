/*
 * Drives the crosshair and the barrel-heat ring. Start turns on the gun-sight flag in the shared
 * data and hides the ring and its warning text. Each frame the sight follows that flag. While the
 * robot is connected, the current gun type is read, and for robot types 1 and 2 the ring is
 * recoloured and filled from the heat ratio.
 */
using UnityEngine;

public class ShootWidget : MonoBehaviour 
{
	//! Use this for initialization
	void Start () 
	{
        m_data = ClientDataManager.Instance;

        // UpdateAiming mirrors this flag every frame, so the sight stays shown until the flag is
        // cleared.
        m_data.setGunSight = true;

        // prefab
        overHeatSprite.gameObject.SetActive(false);
		this.txt_overHeat.gameObject.SetActive (false);
	}
	
	//! Update is called once per frame
	void Update () 
	{
        //-- 准心显隐控制
        this.UpdateAiming();

		//-- 机器人触发异常时
		if (!m_data.rdata.robotStatus.connState) 
		{
			overHeatSprite.gameObject.SetActive (false);
			this.txt_overHeat.gameObject.SetActive (false);

			return;
		}

        //-- 准心类型切换
        this.UpdateGunPoint();
        //-- 枪膛温度控制显隐
        if (m_data.rdata.robotType == 1 || m_data.rdata.robotType == 2)
        {
            this.UpdateOverHeatCircle(m_gunType);
        }
    }

    //--comment: "aiming"-瞄准镜展示与否
    private void UpdateAiming()
    {
        if (m_data.setGunSight)
        {
            aimSmall.gameObject.SetActive(true);
            aimBig.gameObject.SetActive(true);
        }
        else
        {
            aimSmall.gameObject.SetActive(false);
            aimBig.gameObject.SetActive(false);
        }
    }

    //--comment: 点击钮切换小弹丸/大弹药瞄准器
    private void UpdateGunPoint()
    {
        m_gunType = m_data.gunType;
    }

    //--comment: "ring"-循环动画
    private void UpdateOverHeatCircle(int gunType)
    {
        // The ratio is current heat over twice the fixed heat, so 120 with a fixed heat of 80
        // gives 120/160 = 0.75. Any other gun type keeps the ratio from the previous call.
        if (gunType == 0)
        {
            curHeat = m_data.rdata.smallCurHeat / (m_data.rdata.smallFixHeat * 2f);
        }
        else if (gunType == 1)
        {
            curHeat = m_data.rdata.bigCurHeat / (m_data.rdata.bigFixHeat * 2f);
        }

		// Up to 0.5 the ring is blue, up to 0.75 yellow, and up to 1 the default sprite plus the
		// warning text. Above 1 it shows the max sprite and the text, with the fill left at its
		// last value. A negative ratio changes nothing.
		if (curHeat >= 0 && curHeat <= 0.5) 
		{
            overHeatSprite.gameObject.SetActive(true);
            overHeatSprite.spriteName = "overheat_circle_blue";
            this.txt_overHeat.gameObject.SetActive (false);
			overHeatSprite.fillAmount = curHeat;

		} 
		else if (curHeat > 0.5 && curHeat <= 0.75) 
		{
            overHeatSprite.gameObject.SetActive(true);
            overHeatSprite.spriteName = "overheat_circle_yellow";
            this.txt_overHeat.gameObject.SetActive (false);
			overHeatSprite.fillAmount = curHeat;
		}
		else if (curHeat > 0.75 && curHeat <= 1) 
		{
            overHeatSprite.gameObject.SetActive(true);
            overHeatSprite.spriteName = "overheat_circle";
            this.txt_overHeat.gameObject.SetActive(true);
			overHeatSprite.fillAmount = curHeat;
		}
		else if (curHeat > 1) 
		{
			overHeatSprite.gameObject.SetActive (true);
            overHeatSprite.spriteName = "overheat_circle_max";
            this.txt_overHeat.gameObject.SetActive (true);
		}
	}

    // 其他对象引用
    ClientDataManager m_data;

    //--属性（实例化或者生成时应当需要确定的值）
    public UISprite overHeatBackgroud;  //--prefab
	public UISprite overHeatSprite;
	public UISprite aimSmall;           //--prefab
	public UISprite aimBig;
	public GameObject txt_overHeat;     //--prefab

    float curHeat;
    int m_gunType;
}
