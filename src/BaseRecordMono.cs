using UnityEngine;

/// <summary>
/// Base of the components that record the match: bRecord follows the record system's switch, and
/// CommitToMemory hands a record to the system.
/// </summary>
public class BaseRecordMono : MonoBehaviour
{
    /// <summary>
    /// Seconds between two samples.
    /// </summary>
    public float fixSavTime = 0.1f;

    protected bool bRecord;
    protected RecordSystem recordSys;

    public virtual void Start()
    {
        recordSys = RecordSystem.Instance;
    }

    public virtual void Update()
    {
        bRecord = recordSys.IsRecordGameData;
    }

    public virtual void OnDestroy()
    {
    }

    protected void CommitToMemory(object data)
    {
        recordSys.CommitToMemory(data);
    }
}
