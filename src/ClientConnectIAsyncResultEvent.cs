using System;
using System.Net.Sockets;

/// <summary>
/// A connect to the referee server has completed; posted from the connect callback back to the
/// UI net loop, so the socket is only handled on that loop's thread.
/// </summary>
public class ClientConnectIAsyncResultEvent : BaseEvent
{
    public TcpClient tcp;
    public IAsyncResult result;

    public ClientConnectIAsyncResultEvent() : base(EventDef.ClientConnectIAsyncResult)
    {
    }
}
