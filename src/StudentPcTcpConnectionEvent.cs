using System.Net.Sockets;

/// <summary>
/// A student PC has connected; posted by the listener to the student PC loop.
/// </summary>
public class StudentPcTcpConnectionEvent : BaseEvent
{
    public TcpClient tcp;

    public StudentPcTcpConnectionEvent() : base(EventDef.StudentPcTcpConnection)
    {
    }
}
