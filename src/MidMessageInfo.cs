/// <summary>
/// One queued DeathWidget message, holding either pure text or kill details.
/// </summary>
public class MidMessageInfo
{
    public bool bPureText;
    public bool isMessageTip;
    public string message;
    public byte robotid_death;
    public byte robotid_killer;
    public bool isServerKill;
    public bool isFirstBlood;
}
