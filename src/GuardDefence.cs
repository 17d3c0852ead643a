/*
 * Tracks survival and buff flags for two sides, reading ClientDataManager every frame. Index 0
 * reads robot slots 7 and 8, and index 1 reads slots 17 and 18. A side's bDefenceBuff is true
 * while its slot 7 or 17 robot is alive, or while its slot 8 or 18 robot carries a buff with the
 * matching key. The results are kept in private per-side arrays.
 */
using UnityEngine;

/// <summary>
/// 基地护甲
/// </summary>
public class GuardDefence : MonoBehaviour
{
    private MessageWidget _msgWidget;
    private ClientDataManager m_data;
    private bool[] hasBase = new bool[2];
    private bool[] bGuardAliveBuff = new bool[2];
    private bool[] bGuardTimeBuff = new bool[2];
    private bool[] bShowBuff = new bool[2];
    private bool[] bDefenceBuff = new bool[2];


    private void Start()
    {
        m_data = ClientDataManager.Instance;
        _msgWidget = FindObjectOfType<MessageWidget>();
    }

    private void Update()
    {
        ReadStatusData();
    }

    private void ReadStatusData()
    {
        if (hasBase[0] != m_data.robotsData[8].robotStatus.survivalState)
        {
            hasBase[0] = m_data.robotsData[8].robotStatus.survivalState;
        }

        if (hasBase[1] != m_data.robotsData[18].robotStatus.survivalState)
        {
            hasBase[1] = m_data.robotsData[18].robotStatus.survivalState;
        }


        // A side whose hasBase entry is false has its bShowBuff flag cleared on every frame.
        for (int i = 0; i < hasBase.Length; i++)
        {
            if (!hasBase[i])
            {
                bShowBuff[i] = false;
            }
        }

        //有哨兵且存活
        if (bGuardAliveBuff[0] != m_data.robotsData[7].robotStatus.survivalState)
        {
            bGuardAliveBuff[0] = m_data.robotsData[7].robotStatus.survivalState;
        }

        if (bGuardAliveBuff[1] != m_data.robotsData[17].robotStatus.survivalState)
        {
            bGuardAliveBuff[1] = m_data.robotsData[17].robotStatus.survivalState;
        }

        //哨兵死亡后有倒计时
        bool red = HaveBuff(8, "无哨兵基地减伤符");

        bool blue = HaveBuff(18, "无哨兵基地减伤符");

        if (bGuardTimeBuff[0] != red)
        {
            bGuardTimeBuff[0] = red;
        }

        if (bGuardTimeBuff[1] != blue)
        {
            bGuardTimeBuff[1] = blue;
        }

        // Example: if robot 7 is dead but robot 8 still carries the buff, index 0 is true. If both
        // checks are false, it is false.
        for (int i = 0; i < bDefenceBuff.Length; i++)
        {
            if (bDefenceBuff[i] != (bGuardAliveBuff[i] || bGuardTimeBuff[i]))
            {
                bDefenceBuff[i] = bGuardAliveBuff[i] || bGuardTimeBuff[i];
            }
        }
    }

    private bool HaveBuff(int robotid, string buffkey)
    {
        // A missing robot entry or a missing buff array counts as no buff. Slots whose config
        // lookup returns null are skipped.
        if (m_data.robotsData[robotid] == null)
        {
            return false;
        }
        BuffItem[] buffs = m_data.robotsData[robotid].buffSlots;
        if (buffs == null || buffs.Length < 0)
        {
            return false;
        }
        for (int i = 0; i < buffs.Length; i++)
        {
            BuffConfigItem conf = BuffConfig.GetBuffItem(buffs[i].buffId);
            if (conf == null)
            {
                continue;
            }
            if (conf.buffKey == buffkey)
            {
                return true;
            }
        }

        return false;
    }
}
