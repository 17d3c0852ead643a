using System.Reflection;
using UnityEngine;

/// <summary>
/// What the HUD shows of one robot; ClientDataManager.robotsData holds one per robot id.
/// </summary>
public class RobotUIData
{
    public byte robotID;
    public byte robotType;
    public byte level;
    public byte mask;
    public byte murderId;
    public byte warningCredit;
    public bool sigWarningLevel3;
    public int curHP;
    public int fixHP;
    public int byAttackTotal;
    public int bulletSum;
    public int golfSum;
    public int curRebornCD;
    public float remaindReviveTime;
    public float smallSpeed;
    public float smallCurHeat;
    public float bigSpeed;
    public float bigCurHeat;
    public float smallFrequence;
    public float bigFrequence;
    public float curPower;
    public float cachePower;
    public float customData1;
    public float customData2;
    public float customData3;
    public float exp;
    public float smallFixHeat;
    public float bigFixHeat;
    public float smallFixSpeed;
    public float bigFixSpeed;
    public float fixPower;
    public float fixCachePowerRecoverableThreshold;
    public float fixCachePowerUnrecoverableThreshold;
    public float levelUpExp;
    public Vector4 position;
    public hp_change_detail_val RTSHpChangeVal;
    public hp_change_detail_pct hpChangeDetailPct;
    public BuffItem[] buffSlots = new BuffItem[8];
    public RobotModule robotModule = new RobotModule();
    public RobotStatus robotStatus = new RobotStatus();

    /// <summary>
    /// Back to the values of a robot nothing has been heard of; the slot keeps its robot id.
    /// </summary>
    public void ClearData()
    {
        RobotUIData empty = new RobotUIData { robotID = robotID };
        foreach (FieldInfo field in typeof(RobotUIData).GetFields())
        {
            field.SetValue(this, field.GetValue(empty));
        }
    }
}
