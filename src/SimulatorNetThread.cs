/*
 * Keeps a TCP connection to a simulator server on a worker thread and turns its byte stream into
 * protobuf messages. A connect request starts an asynchronous connect whose outcome is posted to
 * the main loop as a SimulatorServerConnectionResult. Between loop events the thread polls the
 * socket, appends what it reads to a SimulatorNetBuffer ring buffer and dequeues every complete
 * package: a 2-byte length, a proto id in the next two bytes, then a protobuf body. Each known
 * message is posted to the main loop as a RecvProtoEvent. tcpLock guards the client and stream
 * against the connect callback, which runs on another thread.
 */
using System;
using System.Net.Sockets;
using System.IO.Ports;
using Google.Protobuf;
using UnityEngine;

/// <summary>
/// Ring buffer of bytes: startIndex is the next byte to read, endIndex the next to write and len
/// the count stored, so a full buffer has both indexes equal. It grows by copying into a larger
/// array.
/// </summary>
public class SimulatorNetBuffer
{
    public byte[] data;
    public int capacity;
    public int startIndex;
    public int endIndex;
    public int len;
    public SimulatorNetBuffer(int _cap)
    {
        if (_cap < 0)
        {
            _cap = 0;
        }
        capacity = _cap;
        data = new byte[capacity];
    }

    public void EnqueuePack(byte[] _newData, int _dataLen)
    {
        // Grows to twice the needed size, so the write below always fits; 3000 stored plus 2048
        // incoming exceeds 4096 and gives a capacity of 10096.
        if (len + _dataLen > capacity)
        {
            Extend(2 * (len + _dataLen));
        }

        // A write reaching the array end is split; with capacity 100, endIndex 90 and 15 bytes, 10
        // go to 90..99, 5 go to 0..4 and endIndex becomes 5.
        if (endIndex + _dataLen >= capacity)
        {
            int first = capacity - endIndex;
            Array.Copy(_newData, 0, data, endIndex, first);
            int second = _dataLen - first;
            Array.Copy(_newData, first, data, 0, second);
            endIndex = second;
        }
        else
        {
            Array.Copy(_newData, 0, data, endIndex, _dataLen);
            endIndex = endIndex + _dataLen;
            endIndex %= capacity;
        }

        len += _dataLen;
    }

    /// <summary>
    /// Returns one whole package with its 2-byte length prefix, or null when the stored bytes do
    /// not yet hold it; nothing is consumed in that case.
    /// </summary>
    public byte[] DequeuePack()
    {
        if (len <= 0)
        {
            return null;
        }

        int dataLen = 0;
        // The length prefix itself can wrap, with its first byte at the last index and its second
        // at index 0, so the two are joined before reading.
        if (startIndex == capacity - 1)
        {
            byte[] arr = new byte[2];
            arr[0] = data[startIndex];
            arr[1] = data[0];
            dataLen = BitConverter.ToUInt16(arr, 0);
        }
        else
        {
            dataLen = Utility.GetPackageLenFromSmallEndian(data, startIndex);
        }

        // The prefix counts only the bytes after it, so a prefix of 10 means a 12-byte package.
        dataLen += 2;

        if (dataLen > len)
        {
            return null;
        }

        byte[] pkg = new byte[dataLen];

        // Same wrap split as EnqueuePack, reading instead of writing.
        if (startIndex + dataLen >= capacity)
        {
            int first = capacity - startIndex;
            Array.Copy(data, startIndex, pkg, 0, first);
            int second = dataLen - first;
            Array.Copy(data, 0, pkg, first, second);
        }
        else
        {
            Array.Copy(data, startIndex, pkg, 0, dataLen);
        }

        startIndex = startIndex + dataLen;
        startIndex %= capacity;
        len -= dataLen;
        return pkg;
    }

    /// <summary>
    /// Copies the stored bytes, unwrapped, to the start of the new array, so afterwards startIndex
    /// is 0 and endIndex is len.
    /// </summary>
    public void Extend(int _targetCapcity)
    {
        byte[] newData = new byte[_targetCapcity];
        if (startIndex + len >= capacity)
        {
            int first = capacity - startIndex;
            Array.Copy(data, startIndex, newData, 0, first);
            int second = len - first;
            Array.Copy(data, 0, newData, first, second);
        }
        else
        {
            Array.Copy(data, startIndex, newData, 0, len);
        }

        data = newData;
        startIndex = 0;
        endIndex = len;
        capacity = _targetCapcity;
    }
}
/// <summary>
/// Asks the thread to connect to ipAddress:port; any current connection is closed first.
/// </summary>
public class StartConnectSimulatorServerEvent : BaseEvent
{
    public string ipAddress;
    public int port;
    public StartConnectSimulatorServerEvent() : base(CommandID.StartConnectSimulatorServerEvent)
    {

    }
}


/// <summary>
/// Posted to the main loop with result 1 when connected and -1 when the connect failed.
/// </summary>
public class SimulatorServerConnectionResult : BaseEvent
{
    public int result;
    public SimulatorServerConnectionResult() : base(CommandID.SimulatorServerConnectionResult)
    {

    }
}

public class DisconnectSimulatorServer : BaseEvent
{
    public DisconnectSimulatorServer() : base(CommandID.DisconnectSimulatorServer)
    {

    }
}

public class SendSimulatorServerMessage : BaseEvent
{
    /// <summary>
    /// Written to the stream unchanged.
    /// </summary>
    public byte[] data;
    public SendSimulatorServerMessage() : base(CommandID.SendSimulatorServerMessage)
    {
    }
}

public class SimulatorNetThread : WorkerThread
{
    INotifier notifier;

    TcpClient tcpClient = null;
    NetworkStream tcpStream = null;
    bool bConnecting = false;
    // Held by the connect callback, CloseTcp and OnDestroy, which change the client from different
    // threads.
    object tcpLock = new object();
    /// <summary>
    /// Scratch space for a single read; the bytes move into simulatorNetBuffer straight away.
    /// </summary>
    byte[] tcpCache = new byte[2048];
    int tcpCacheLen = 0;
    public bool bLoginCompleted = false;
    SimulatorNetBuffer simulatorNetBuffer = new SimulatorNetBuffer(4096);

    UdpClient udpClient = null;

    public SimulatorNetThread(EventLoop loop) : base(loop)
    {

    }

    protected override void WorkerProc()
    {
        Debug.Log("Simulator Thread Start");
        //init
        notifier = new Notifier(ThreadPool.SimulatorLoop);
        m_loop.AddEvent(CommandID.StartConnectSimulatorServerEvent, OnStartConnectSimulator);
        m_loop.AddEvent(CommandID.DisconnectSimulatorServer, OnDisconnectSimulator);
        m_loop.AddEvent(CommandID.SendSimulatorServerMessage, OnSendSimulatorMessage);

        while (true)
        {
            BaseEvent ev = m_loop.GetEvent();
            if (ev == null)
            {
                // There is no try around the loop, so an exception in decoding a message ends the
                // thread; a read that fails closes the connection.
                if (!OnReceiveTCPData())
                {
                    System.Threading.Thread.Sleep(1);
                }
            }
            else if (ev.id == CommandID.ExitThreadEvent)
            {
                break;
            }
            else
            {
                // Other events go to m_loop.SendEvent, where the handlers above are registered.
                m_loop.SendEvent(ev);
            }
        }

        OnDestroy();
        Debug.Log("Simulator Client Thread Exit");
    }

    void OnDestroy()
    {
        //close socket
        lock (tcpLock)
        {
            if (tcpClient != null)
            {
                if (tcpClient.Connected) tcpClient.Client.Disconnect(false);
                tcpClient.Close();
                tcpStream?.Close();
                tcpStream = null;
                tcpClient = null;
            }
        }

        if (udpClient != null)
        {
            udpClient.Client.Disconnect(false);
            udpClient.Close();
        }
    }

    void CloseTcp()
    {
        lock (tcpLock)
        {
            // Clearing bConnecting lets a new StartTcpConnect begin while an old connect is still
            // pending; that connect's callback then sees a different AsyncState and returns.
            bConnecting = false;
            Debug.Log("Close Tcp");
            if (tcpClient != null)
            {
                tcpClient.Close();
                tcpClient = null;
            }

            if(tcpStream != null)
            {
                tcpStream.Close();
                tcpStream = null;
            }
        }
    }

    void StartTcpConnect(string ipAddr, int port)
    {
        // A request during a pending connect is ignored, but OnStartConnectSimulator calls
        // CloseTcp first, which clears this flag, so a request arriving through that event
        // replaces the pending one.
        if (bConnecting)
        {
            return;
        }

        bConnecting = true;
        tcpClient = new TcpClient();
        Debug.Log(string.Format("Start Connect Simulator Tcp ip: {0}, port : {1}", ipAddr, port));
        // The client is passed as the state object so the callback can tell which attempt
        // finished.
        tcpClient.BeginConnect(ipAddr, port, OnTcpConnectCallback, tcpClient);
    }

    /// <summary>
    /// Runs on a thread-pool thread, not this worker, so it holds tcpLock against CloseTcp, and a
    /// connect whose client has been closed or replaced since is ignored.
    /// </summary>
    void OnTcpConnectCallback(IAsyncResult ar)
    {
        lock (tcpLock)
        {
            if (ar.AsyncState != tcpClient)
            {
                return;
            }
            SimulatorServerConnectionResult ev = new SimulatorServerConnectionResult();
            if (ar.IsCompleted && tcpClient != null && tcpClient.Connected)
            {
                // Writes that cannot complete within 50 ms fail instead of blocking the worker.
                tcpClient.SendTimeout = 50;
                tcpStream = tcpClient.GetStream();
                ev.result = 1;
                Debug.Log("Simulator Tcp Connected");
            }
            else
            {
                ev.result = -1;
                Debug.Log("Simulator Tcp Failed");
                // CloseTcp takes tcpLock again, which Monitor allows on the thread already holding
                // it.
                CloseTcp();
            }
            notifier.PostEvent(ThreadPool.MainLoop, ev);
            bConnecting = false;
        }
    }

    void SendSimulatorTcp(byte[] data)
    {
        if(tcpClient == null)
        {
            return;
        }

        // Nothing is sent while the client is absent or not connected, and no error is reported.
        if (!tcpClient.Connected)
        {
            return;
        }
        tcpStream.Write(data, 0, data.Length);
    }

    bool OnReceiveTCPData()
    {
        if (tcpStream == null)
        {
            return false;
        }

        // Poll with a zero timeout returns at once, so the worker never blocks waiting for data.
        if (!tcpClient.Client.Poll(0, SelectMode.SelectRead))
        {
            return false;
        }

        int cnt = 0;
        try
        {
            cnt = tcpStream.Read(tcpCache, 0, tcpCache.Length);
        }
        catch (System.IO.IOException)
        {
        }

        // The socket was readable, so a read of 0 bytes means the peer closed the connection; that
        // or a failed read closes it here too.
        if (cnt == 0)
        {
            CloseTcp();
            return false;
        }

        // A read can hold part of a package or several; the ring buffer keeps any remainder for
        // the next read.
        simulatorNetBuffer.EnqueuePack(tcpCache, cnt);

        DecodeSimulatorTcpPackage();

        return true;
    }

    void DecodeSimulatorTcpPackage()
    {
        byte[] pkg = simulatorNetBuffer.DequeuePack();

        while (pkg != null)
        {
            // dataLen counts the bytes after the length prefix; the first two hold the proto id
            // and the rest, from offset 4, is the protobuf body.
            int dataLen = pkg.Length - 2;
            if(dataLen < 2)
            {
                //数据不足以包含 protoID，跳过
            }
            else
            {
                // The id is read from the whole package, length prefix included.
                int protoId = ProtobufConverter.GetProtoIdFromBytesPackWithLen(pkg);

                Type protoType = ProtoDef.GetType(protoId);
                if (protoType != null)
                {
                    RecvProtoEvent ev = new RecvProtoEvent(protoId);

                    byte[] subData = new byte[dataLen - 2];

                    Array.Copy(pkg, 4, subData, 0, subData.Length);

                    object proto = ProtobufConverter.Deserialize(subData, protoType);
                    ev.proto = proto;
                    ThreadPool.MainLoop.PostEvent(ev);
                }
                else
                {
                    // A package with an unknown id is logged and dropped, and decoding moves on to
                    // the next.
                    Debug.LogError(string.Format("Receive Invalid Proto:{0}", protoId));
                }
            }
            
            pkg = simulatorNetBuffer.DequeuePack();
        }
    }

    void OnStartConnectSimulator(StartConnectSimulatorServerEvent ev)
    {
        CloseTcp();
        StartTcpConnect(ev.ipAddress, ev.port);
    }

    void OnDisconnectSimulator(DisconnectSimulatorServer ev)
    {
        CloseTcp();
    }

    void OnSendSimulatorMessage(SendSimulatorServerMessage ev)
    {
        SendSimulatorTcp(ev.data);
    }
}
