/// <summary>
/// A bullet fired, for the match record.
/// </summary>
public class RecordBulletShootEvent : BaseEvent
{
    public int bulletID;
    public JsonData.Json3DPoint pos;
    public JsonData.Json4DPoint rot;
    public JsonData.Json3DPoint velocity;

    public RecordBulletShootEvent() : base(EventDef.Record_BulletShoot)
    {
    }
}
