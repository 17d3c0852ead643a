/// <summary>
/// Asks the record system to write the recorded match to disk.
/// </summary>
public class RecordSaveToLoacalDiskEvent : BaseEvent
{
    public RecordSaveToLoacalDiskEvent() : base(EventDef.Record_SaveToLoacalDisk) { }
}
