/*
 * Mirrors the eight server buff slots in ClientDataManager onto icons in a grid. Every 0.1 s,
 * UpdateBuffSlots compares each local slot with its server slot. A changed id destroys the old
 * icon and builds a new one through BuffFactory; a changed cd time is pushed to the icon's
 * countdown. An AddBulletNotify event, subscribed in Start and removed in OnDestroy, replaces the
 * bullet icon and starts a 2.5 s timer, after which CheckBulletBuff removes it. After each change
 * the grid is re-enabled so NGUI lays out its children again.
 */
using UnityEngine;

public class BuffWidget : MonoBehaviour {
    public Transform girdTransform;
    public UIGrid grid;

    GameObject m_bulletRef;

    ClientDataManager m_data;
    float time = 0.0f;

    BuffSlotItem[] m_buffSlots = new BuffSlotItem[8];

    bool bCheckBulletBuff = false;
    float m_bulletTime = 0.0f;
    void Start () {
        m_data = ClientDataManager.Instance;
        for (int i = 0; i < m_buffSlots.Length; i++) {
            m_buffSlots[i] = new BuffSlotItem();
        }
        ThreadPool.MainLoop.AddEvent(ProtoDef.AddBulletNotify, OnAddBulletNotify);
    }

    void OnDestroy() {
        ThreadPool.MainLoop.RemoveEvent(ProtoDef.AddBulletNotify, OnAddBulletNotify);
    }

	void Update () {
        time += Time.deltaTime;
        // Subtracting the interval instead of zeroing it keeps the overshoot, e.g. 0.13 s leaves
        // 0.03 s toward the next tick.
        if (time >= 0.1f) {
            time -= 0.1f;
            UpdateBuffSlots();
        }
        CheckBulletBuff();
    }

    //增加子弹
    void OnAddBulletNotify(RecvProtoEvent ev) {
        var data = (AddBulletNotify)ev.proto;

        BulletBuffSetter();
        Reset_CheckBulletBuff();
    }

    void UpdateBuffSlots() {
        // rdata.buffSlots must have at least eight entries. A buff id of 0 marks an empty slot.
        for (int i = 0; i < 8; i++) {
            UpdateBuffSurvival(m_buffSlots[i], m_data.rdata.buffSlots[i]);
            UpdateBuffCD(m_buffSlots[i], m_data.rdata.buffSlots[i]);
        }
    }

    void UpdateBuffSurvival(BuffSlotItem slotitem, BuffItem buffitem)
    {
        if(slotitem.buffId != buffitem.buffId)
        {
            if(slotitem.buffId != 0)
            {
                RemoveBuff(slotitem.buffRef);
                slotitem.buffRef = null;
                slotitem.cdTime = 0;
                Debug.Log("此处删除buff: " + slotitem.buffId);
            }
            slotitem.buffId = buffitem.buffId;
            Debug.LogFormat("此处新增buff：{0}", slotitem.buffId);
            if (slotitem.buffId != 0)
            {
                BuffConfigItem configItem = BuffConfig.GetBuffItem(slotitem.buffId);
                // A hidden buff still records its id, so it is not rebuilt on every tick. The
                // early return also skips the grid refresh.
                if (!configItem.bShow)
                {
                    return;
                }
                bool bhastime = false;
                // A positive cd time picks the countdown prefab; zero or less picks the rotating
                // one.
                if (buffitem.cdTime <= 0)
                {
                    bhastime = false;
                }
                else
                {
                    bhastime = true;
                }
                GameObject buff = BuffFactory.CreateBuff(configItem.buffId, girdTransform, bhastime);
                slotitem.buffRef = buff;
            }
            grid.enabled = true;
        }
    }

    void UpdateBuffCD(BuffSlotItem slotitem, BuffItem buffitem)
    {
        // Only an occupied slot whose cd time changed goes on. The new time is recorded even when
        // the slot has no icon.
        if(slotitem.buffId != 0 && slotitem.cdTime != buffitem.cdTime)
        {
            slotitem.cdTime = buffitem.cdTime;
        }else
        {
            return;
        }
        
        if( slotitem.cdTime >=0 && slotitem.buffRef != null)
        {
            slotitem.buffRef.GetComponent<BuffShowWithCD>().LeftTime = slotitem.cdTime;
        }
        grid.enabled = true;
    }

    public void RemoveBuff(GameObject obj)
    {
        Destroy(obj);
        grid.enabled = true;
    }

    /// <summary>
    /// Destroys only the icon of the first slot holding this id. The slot keeps its id, so
    /// UpdateBuffSurvival does not rebuild the icon until the server id changes.
    /// </summary>
    public void RemoveBuff(int buffID)
    {
        int removeindex = -1;
        for (int i = 0; i < m_buffSlots.Length; i++)
        {
            if(m_buffSlots[i].buffId == buffID)
            {
                removeindex = i;
                break;
            }
        }
        if (removeindex != -1)
        {
            var obj = m_buffSlots[removeindex].buffRef;
            Destroy(obj);
            m_buffSlots[removeindex].buffRef = null;
        }
        grid.enabled = true;
    }

    public void ClearAll()
    {
        try
        {
            for (int i = 0; i < m_buffSlots.Length; i++)
            {
                // Zeroing the ids makes the next tick rebuild an icon for every occupied server
                // slot. Any exception is logged and the clear stops there.
                m_buffSlots[i].buffId = 0;
                m_buffSlots[i].cdTime = 0;
                if(m_buffSlots[i].buffRef != null)
                {
                    Destroy(m_buffSlots[i].buffRef);
                }
            }
            grid.enabled = true;
        }
        catch (System.Exception e)
        {
            Debug.LogException(e);
            return;
        }
    }

    void BulletBuffSetter()
    {
        // Keeps at most one bullet icon; a new notify replaces the old one.
        if (m_bulletRef != null)
        {
            Destroy(m_bulletRef);
            m_bulletRef = null;
        }
            
        m_bulletRef = BuffFactory.CreateBulletBuff(girdTransform);
        grid.enabled = true;
    }

    void CheckBulletBuff()
    {
        if (! bCheckBulletBuff) return;
        m_bulletTime += Time.deltaTime;
        if(m_bulletTime >= 2.5f)
        {
            m_bulletTime = 0;
            bCheckBulletBuff = false;
            RemoveBuff(m_bulletRef);
            m_bulletRef = null;
            grid.enabled = true;
        }
    }

    /// <summary>
    /// Each notify restarts the timer, so the bullet icon stays until 2.5 s after the last bullet
    /// notify.
    /// </summary>
    void Reset_CheckBulletBuff()
    {
        m_bulletTime = 0;
        bCheckBulletBuff = true;
        grid.enabled = true;
    }
}

/// <summary>
/// Local copy of one server buff slot, plus the icon built for it.
/// </summary>
public class BuffSlotItem
{
    public int buffId;
    public float cdTime;
    public GameObject buffRef;
}
