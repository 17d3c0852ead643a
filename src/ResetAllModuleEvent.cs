/// <summary>
/// The settings changed: modules go back to their start state.
/// </summary>
public class ResetAllModuleEvent : BaseEvent
{
    public ResetAllModuleEvent() : base(EventDef.ResetAllModule) { }
}
