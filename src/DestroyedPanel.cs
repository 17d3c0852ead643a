/*
 * Shows why and how a robot was destroyed and what its revive state is. Start reads the reborn
 * cooldown and the share of HP lost to each cause from ClientDataManager, writes each share as a
 * percentage and feeds it to the pie. Every frame Update compares the robot's death sub-state with
 * the last one seen, relabels the panel on a change, and runs the matching countdown. Both
 * countdowns measure elapsed seconds as the drop in GameCountDownTime since the sub-state last
 * changed.
 */
using UnityEngine;
using UnityEngine.UI;

public class DestroyedPanel : MonoBehaviour
{
    public PieWidget pieWidget;
    public Text textByAttack;
    public Text textOverSpeed;
    public Text textOverFreq;
    public Text textOverPower;
    public Text textOverHeat;
    public Text textModuleOffline;
    public Text textPunish;
    public Text textByKill;
    public Text textByCrash;
    public Text textSubDeathState;
    public Text textCountDown;
    public Image imgAttack;
    public Image imgOverSpeed;
    public Image imgOverFreq;
    public Image imgOverPower;
    public Image imgOverHeat;
    public Image imgModuleOffline;
    public Image imgPunish;
    public Image imgByKill;
    public Image imgByCrash;

    private ClientDataManager m_data;
    /// <summary>
    /// Last death sub-state shown; UpdateRbDeathType rewrites the labels only when the live value
    /// differs from it.
    /// </summary>
    private int m_subDeathType;
    /// <summary>
    /// Revive cooldown in seconds, read once in Start; zero or below turns off both countdowns.
    /// </summary>
    private int m_fixCanReliveInterval;
    /// <summary>
    /// GameCountDownTime captured at the last sub-state change, used as the zero point of the
    /// countdowns.
    /// </summary>
    private int m_startCDTime;
    /// <summary>
    /// Elapsed seconds last drawn; -1 forces a redraw on the first frame after a sub-state change,
    /// because elapsed time is then 0.
    /// </summary>
    private int m_time;

    void Awake()
    {
        // Index order here must match the order GeneratePercent feeds the pie.
        imgAttack.color = pieWidget.colors[0];
        // Colors go to legend images in pie order, not label order, so OverHeat takes index 8.
        imgOverSpeed.color = pieWidget.colors[1];
        imgOverFreq.color = pieWidget.colors[2];
        imgOverPower.color = pieWidget.colors[3];
        imgModuleOffline.color = pieWidget.colors[4];
        imgPunish.color = pieWidget.colors[5];
        imgByKill.color = pieWidget.colors[6];
        imgByCrash.color = pieWidget.colors[7];
        imgOverHeat.color = pieWidget.colors[8];

    }

    void Start()
    {
        m_data = ClientDataManager.Instance;
        // The cooldown is not read again, so a later change to curRebornCD does not reach this
        // panel.
        m_fixCanReliveInterval = m_data.rdata.curRebornCD;
        GeneratePercent(m_data.rdata.hpChangeDetailPct);
    }

    void Update()
    {
        // Return closes the panel whatever the death state.
        if (Input.GetKeyDown(KeyCode.Return))
        {
            Destroy(this.gameObject);
        }

        UpdateRbDeathType();

        // Only the can-not-relive and reliving sub-states show a running countdown; the other
        // cases cleared it when the state changed.
        if (m_subDeathType == RobotDeathSubState.ROBOT_SUB_DEATH_CAN_NOT_RELIVE)
        {
            CanReliveIntervalCD();
        }

        if (m_subDeathType == RobotDeathSubState.ROBOT_SUB_DEATH_RELIVING)
        {
            RelivingFix5sCD();
        }
    }

    /// <summary>
    /// Shares come in as fractions: 0.253 is shown as "ByAttack: 25.3%". A label turns red only
    /// when its share is above zero. PieWidget builds its slices from the values added before its
    /// GeneratePie runs.
    /// </summary>
    public void GeneratePercent(hp_change_detail_pct detail)
    {
        textByAttack.text = string.Format("ByAttack: {0:F1}%", detail.byattack * 100);
        textOverSpeed.text = string.Format("OverSpeed: {0:F1}%", detail.byoverspeed * 100);
        textOverFreq.text = string.Format("OverFreq: {0:F1}%", detail.byoverfreq * 100);
        textOverPower.text = string.Format("OverPower: {0:F1}%", detail.byoverpower * 100);
        textOverHeat.text = string.Format("OverHeat: {0:F1}%", detail.byoverheat * 100);
        textModuleOffline.text = string.Format("ModuleOffline: {0:F1}%", detail.bymoduleoffline * 100);
        textPunish.text = string.Format("Punish: {0:F1}%", detail.bypunish * 100);
        textByKill.text = string.Format("ByKill: {0:F1}%", detail.bykill * 100);
        textByCrash.text = string.Format("ByCrash: {0:F1}%", detail.bycrash * 100);

        textByAttack.color = Color.white;
        textOverSpeed.color = Color.white;
        textOverFreq.color = Color.white;
        textOverPower.color = Color.white;
        textOverHeat.color = Color.white;
        textModuleOffline.color = Color.white;
        textPunish.color = Color.white;
        textByKill.color = Color.white;
        textByCrash.color = Color.white;

        // Opaque red, used to mark every cause that took some HP.
        Color c = new Color(1f, 0f, 0f, 255 / 255f);

        if (detail.byattack > 0)
        {
            textByAttack.color = c;
        }

        if (detail.byoverspeed > 0)
        {
            textOverSpeed.color = c;
        }
        if (detail.byoverfreq > 0)
        {
            textOverFreq.color = c;
        }
        if (detail.byoverpower > 0)
        {
            textOverPower.color = c;
        }
        if (detail.byoverheat > 0)
        {
            textOverHeat.color = c;
        }
        if (detail.bymoduleoffline > 0)
        {
            textModuleOffline.color = c;
        }
        if (detail.bypunish > 0)
        {
            textPunish.color = c;
        }
        if (detail.bykill > 0)
        {
            textByKill.color = c;
        }
        if (detail.bycrash > 0)
        {
            textByCrash.color = c;
        }

        // Pie order puts byoverheat last, after bycrash, to line up with colors[8] set in Awake.
        pieWidget.AddData(detail.byattack);
        pieWidget.AddData(detail.byoverspeed);
        pieWidget.AddData(detail.byoverfreq);
        pieWidget.AddData(detail.byoverpower);
        pieWidget.AddData(detail.bymoduleoffline);
        pieWidget.AddData(detail.bypunish);
        pieWidget.AddData(detail.bykill);
        pieWidget.AddData(detail.bycrash);
        pieWidget.AddData(detail.byoverheat);
    }

    /// <summary>
    /// The switch runs only on a change of sub-state, so the labels are written once per change and
    /// not every frame.
    /// </summary>
    private void UpdateRbDeathType()
    {
        if (m_subDeathType != m_data.rdata.robotStatus.deathSubState)
        {
            m_subDeathType = m_data.rdata.robotStatus.deathSubState;
            switch (m_subDeathType)
            {
                case RobotDeathSubState.ROBOT_SUB_DEATH_NO_REPAIR:
                    {
                        textSubDeathState.text = "不可复活";
                        textCountDown.text = string.Empty;
                    }
                    break;
                case RobotDeathSubState.ROBOT_SUB_DEATH_CAN_NOT_RELIVE:
                    {
                        textSubDeathState.text = "不可复活";
                    }
                    break;
                case RobotDeathSubState.ROBOT_SUB_DEATH_WAIT_RELIVE:
                    {
                        textSubDeathState.text = "可复活";
                        textCountDown.text = string.Empty;
                    }
                    break;
                case RobotDeathSubState.ROBOT_SUB_DEATH_RELIVING:
                    {
                        textSubDeathState.text = "正在复活";
                    }
                    break;
                // An unknown sub-state closes the panel.
                default:
                    {
                        textSubDeathState.text = "UnKnown";
                        textCountDown.text = string.Empty;
                        Destroy(this.gameObject);
                    }
                    break;
            }
            // Restarting the countdown at every change means each state counts from its own start,
            // not from the panel's.
            m_time = -1;
            m_startCDTime = m_data.GameCountDownTime;
        }
    }

    /// <summary>
    /// Counts down the revive cooldown. With a start of 120, a countdown now at 115 and a cooldown
    /// of 10, m_time is 5 and the panel shows "5 s". Text is rewritten only when the elapsed second
    /// changes.
    /// </summary>
    private void CanReliveIntervalCD()
    {
        if (m_fixCanReliveInterval <= 0)
        {
            return;
        }

        if (m_time != m_startCDTime - m_data.GameCountDownTime)
        {
            m_time = m_startCDTime - m_data.GameCountDownTime;
            // Once the cooldown has run out the last value is left on screen ("1 s") and not
            // replaced.
            if (m_time >= m_fixCanReliveInterval)
                return;
            textCountDown.text =  string.Format("{0} s", (m_fixCanReliveInterval - m_time));
        }
    }

    /// <summary>
    /// Counts down a fixed 5 seconds from the start of reviving: 2 seconds in, it shows "3 s"; from
    /// 5 seconds on, it stops updating.
    /// </summary>
    private void RelivingFix5sCD()
    {
        if (m_fixCanReliveInterval <= 0)
        {
            return;
        }
        if (m_time != m_startCDTime - m_data.GameCountDownTime)
        {
            m_time = m_startCDTime - m_data.GameCountDownTime;
            if (m_time >= 5)
                return;
            textCountDown.text =  string.Format("{0} s", (5 - m_time));
        }
    }
}
