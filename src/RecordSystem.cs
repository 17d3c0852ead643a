using System;
using System.IO;
using JsonData;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Records the match as JSON: the records committed in one frame go into one GameDataPerFrame,
/// each wrapped with its type code, and a save request writes the whole GameData to
/// Record/GameData_&lt;time&gt;.json. Recording is on when the settings' IsRecordGameData is; shots
/// (RecordBulletShootEvent) are recorded as JsonBulletData.
/// </summary>
public class RecordSystem
{
    static RecordSystem m_ins;

    public bool IsRecordGameData = ConfigManager.Instance.IsRecordGameData;

    GameData m_gameData = new GameData();
    GameDataPerFrame m_frame;
    Notifier m_notifier = new Notifier(ThreadPool.MainLoop);

    public static RecordSystem Instance
    {
        get
        {
            if (m_ins == null)
            {
                m_ins = new RecordSystem();
            }
            return m_ins;
        }
    }

    RecordSystem()
    {
        m_notifier.AddEvent(EventDef.Record_BulletShoot, new Action<RecordBulletShootEvent>(OnBulletShoot));
        m_notifier.AddEvent(EventDef.Record_SaveToLoacalDisk, new Action<RecordSaveToLoacalDiskEvent>(OnSaveToLocalDisk));
    }

    /// <summary>
    /// Seconds of engine time.
    /// </summary>
    public float CurGameTime
    {
        get { return Time.time; }
    }

    public void CommitToMemory(object data)
    {
        if (m_frame == null || m_frame.time != CurGameTime)
        {
            m_frame = new GameDataPerFrame { index = m_gameData.PerFrameData.Count, time = CurGameTime };
            m_gameData.PerFrameData.Add(m_frame);
        }
        m_frame.item.Add(new JsonSingleData
        {
            type = JsonDataTypeDic.dic[data.GetType()],
            time = (int)(CurGameTime * 1000),
            content = JsonConvert.SerializeObject(data),
        });
    }

    void OnBulletShoot(RecordBulletShootEvent ev)
    {
        if (!IsRecordGameData)
        {
            return;
        }
        CommitToMemory(new JsonBulletData
        {
            time = (int)(CurGameTime * 1000),
            id = ev.bulletID,
            position = ev.pos,
            rotation = ev.rot,
            speed = ev.velocity,
        });
    }

    void OnSaveToLocalDisk(RecordSaveToLoacalDiskEvent ev)
    {
        Directory.CreateDirectory("Record");
        string path = Path.Combine("Record", "GameData_" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".json");
        File.WriteAllText(path, JsonConvert.SerializeObject(m_gameData));
        Debug.Log("Game data saved: " + path);
    }
}
