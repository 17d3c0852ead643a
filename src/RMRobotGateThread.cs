/*
 * Runs a worker thread that exchanges framed binary messages with a referee server over UDP.
 * Between loop events it polls the socket, appends each datagram to a byte cache and cuts out
 * every complete frame. Each frame's header CRC8 and whole-frame CRC16 are checked, and each
 * decoded message is posted to the main loop as a RecvProtoEvent. A frame is a ProtoV3Header
 * starting with 0x5A, then header.datalen payload bytes, then two CRC16 bytes; Encode builds the
 * same layout for sending. Sends go to the endpoint set by SetServerIPEevent, so that event must
 * arrive before any send goes out, and other loop events reopen the socket or move it to another
 * port.
 */
using System;
using System.Net.Sockets;
using System.Net;
using System.IO.Ports;
using Google.Protobuf;
using UnityEngine;

public class RMRobotGateThread : WorkerThread
{
    /// <summary>
    /// Local UDP port to bind; SetListenPortEvent changes it and every later rebind uses it.
    /// </summary>
    int REFEREE_ROBOT_PORT = 60000;

    /// <summary>
    /// Reassembly cache: the first m_udpcacheLen bytes are data not yet consumed, and decoding
    /// always starts at index 0, so consumed bytes are removed by shifting the rest down.
    /// </summary>
    byte[] m_udpcache = new byte[10240];
    int m_udpcacheLen = 0;
    /// <summary>
    /// Destination for sends; stays null until SetServerIPEevent arrives.
    /// </summary>
    IPEndPoint serverIP;
    UdpClient m_udpclient;

    public RMRobotGateThread(EventLoop loop) : base(loop)
    {

    }

    protected override void WorkerProc()
    {
        Debug.Log("RobotGate Thread Start");
        //init
        m_udpclient = new UdpClient(REFEREE_ROBOT_PORT);
        Debug.Log("Robot Gate Udp Ready");
        m_loop.AddEvent(CommandID.StartListenUDPEvent, OnStartListenUDP);
        // OnStopListenUDP also has a parameterless overload, so the delegate type is written out
        // to select the one taking the event.
        m_loop.AddEvent(CommandID.StopListenUDPEvent, new Action<StopListenUDPEvent>(OnStopListenUDP));
        m_loop.AddEvent(CommandID.SendRefereeRobotProtoEvent, OnSendProto);
        m_loop.AddEvent(CommandID.SetServerIPEevent, OnSetServerIP);
        m_loop.AddEvent(CommandID.SetListenPortEvent, OnSetListenPort);
        Debug.Log("Robot Gate Thread Init Completed");
        while (true)
        {
            try
            {
                // With no pending event the loop polls the socket instead, and sleeps 1 ms only
                // when nothing was received, so a burst of datagrams is drained without pauses.
                BaseEvent ev = m_loop.GetEvent();
                if (ev == null)
                {
                    if (!OnReceiveUDPProto())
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
                    // Any other event is passed to m_loop.SendEvent, the loop on which the
                    // handlers above were registered.
                    m_loop.SendEvent(ev);
                }
            }
            catch (Exception e)
            {
                // Exceptions are only logged, so a bad frame or socket error does not end the
                // thread.
                Debug.Log(e.Message);
                Debug.Log(e.Source);
                Debug.Log(e.StackTrace);
            }
        }

        // Reached only through ExitThreadEvent.
        OnDestroy();
        Debug.Log("RMRobotGate Thread Exit");
    }

    bool OnReceiveUDPProto()
    {
        if (m_udpclient == null)
        {
            return false;
        }

        // Available is checked first so that Receive, which blocks, is called only when a datagram
        // is waiting.
        if (m_udpclient.Available == 0)
        {
            return false;
        }

        IPEndPoint remoteIP = null;
        byte[] data = m_udpclient.Receive(ref remoteIP);

        if (data.Length > m_udpcache.Length)
        {
            Debug.LogError("Robot Udp datagram too large");
            // Returns true so the caller polls again at once rather than sleeping.
            return true;
        }

        // Example: 9000 cached bytes plus a 2000-byte datagram exceed the 10240-byte cache, so the
        // cached bytes are dropped and the datagram is stored from index 0.
        if (m_udpcacheLen + data.Length > m_udpcache.Length)
        {
            //缓存中剩余的不完整数据无法再组成一包，丢弃
            m_udpcacheLen = 0;
        }

        Array.Copy(data, 0, m_udpcache, m_udpcacheLen, data.Length);
        m_udpcacheLen += data.Length;

        if (m_udpcacheLen == 0)
        {
            throw new Exception("OnReceiveProto No Data\n");
        }

        SearchUDPPackage();

        return true;
    }

    void SearchUDPPackage()
    {
        // Header size from the struct layout; its last byte is the CRC8 field, so the CRC8 covers
        // every header byte before it.
        int v3HeaderLen = System.Runtime.InteropServices.Marshal.SizeOf(typeof(ProtoV3Header));
        while (true)
        {
            //没有数据包
            if (m_udpcacheLen < 0)
            {
                throw new Exception("SearchPackage m_index < 0");
            }

            if (m_udpcacheLen == 0)
            {
                return;
            }

            //不足一个头部
            if (m_udpcacheLen < v3HeaderLen)
            {
                // A partial header stays cached until the next datagram completes it.
                return;
            }

            ProtoV3Header header = (ProtoV3Header)ProtoManager.BytesToStruct(m_udpcache, 0, typeof(ProtoV3Header));
            if (header.flag != 0x5A)
            {
                //头部错误则重新定位头部位置，然后重试解码
                if (!RelocateV3Header())
                {
                    return;
                }

                continue;
            }

            //校验头
            if (CRCCheck.GetCRC8(m_udpcache, 0, v3HeaderLen - 1) != header.crc8)
            {
                // On a CRC8 mismatch only one byte is dropped and the next pass relocates to the
                // following 0x5A, so a stray 0x5A inside other data costs one byte rather than a
                // real frame.
                Debug.LogError("Robot Udp crc8 error");
                Array.Copy(m_udpcache, 1, m_udpcache, 0, m_udpcacheLen - 1);
                m_udpcacheLen = m_udpcacheLen - 1;
                continue;
            }

            //长度超出缓存，不可能是有效包，跳过该头部
            if (v3HeaderLen + header.datalen + 2 > m_udpcache.Length)
            {
                // This is judged from the header alone: a frame that could never fit in the cache
                // cannot be waited for, so one byte is dropped and the scan resumes.
                Debug.LogError("Robot Udp header len error");
                Array.Copy(m_udpcache, 1, m_udpcache, 0, m_udpcacheLen - 1);
                m_udpcacheLen = m_udpcacheLen - 1;
                continue;
            }

            //不足一包
            if (m_udpcacheLen < v3HeaderLen + header.datalen + 2)
            {
                // A frame is the header, datalen payload bytes and a 2-byte CRC16; with datalen 20
                // the cache must hold the header size plus 22 bytes, otherwise the bytes stay
                // cached for the next datagram.
                Debug.LogError("Robot Udp header len error");
                return;
            }

            //校验整包
            if (CRCCheck.GetCRC16(m_udpcache, 0, v3HeaderLen + header.datalen) != BitConverter.ToUInt16(m_udpcache, v3HeaderLen + header.datalen))
            {
                // The CRC16 covers header and payload and is read in machine byte order, as
                // BitConverter.GetBytes writes it in Encode; on a mismatch the whole frame, whose
                // length passed the CRC8 check, is discarded.
                Debug.LogError("Robot Udp crc16 error");
                m_udpcacheLen = m_udpcacheLen - (v3HeaderLen + header.datalen + 2);
                Array.Copy(m_udpcache, v3HeaderLen + header.datalen + 2, m_udpcache, 0, m_udpcacheLen);
                continue;
            }

            // The header's id is converted to a ProtoDef command id; an id with no registered type
            // drops the frame and decoding continues.
            int protoCmdId = RobotProtoIDConvertor.GetProtoDefCmdID(header.protoid);
            System.Type protoType = ProtoDef.GetType(protoCmdId);
            object proto = null;

            if (protoType == null)
            {
                Debug.LogErrorFormat("Receive Error Referre Robot Proto ID, cmd_id {0}", header.protoid);
                m_udpcacheLen = m_udpcacheLen - (v3HeaderLen + header.datalen + 2);
                Array.Copy(m_udpcache, v3HeaderLen + header.datalen + 2, m_udpcache, 0, m_udpcacheLen);
                continue;
            }

            if (protoCmdId == ProtoDef.ServerToExt)
            {
                // ServerToExt messages are posted with no decoded body; the receiver has the
                // header in ev.header.
                proto = null;
            }
            else
            {
                proto = ProtoManager.BytesToStruct(m_udpcache, v3HeaderLen, protoType);
            }

            RecvProtoEvent ev = new RecvProtoEvent(protoCmdId);
            ev.proto = proto;
            ev.header = header;
            ThreadPool.MainLoop.PostEvent(ev);

            //下一包的起始位置
            int indexNextPackage = v3HeaderLen + header.datalen + 2;
            // An exact fit empties the cache without copying; otherwise the remainder is shifted
            // to index 0 and the loop tries the next frame.
            if (m_udpcacheLen == indexNextPackage)
            {
                m_udpcacheLen = 0;
                return;
            }
            else
            {
                Array.Copy(m_udpcache, indexNextPackage, m_udpcache, 0, m_udpcacheLen - indexNextPackage);
                m_udpcacheLen = m_udpcacheLen - indexNextPackage;
            }
        }
    }

    /// <summary>
    /// Scans from index 0 for a 0x5A byte, shifts it to the front and returns true; with none left
    /// it empties the cache and returns false, ending the current search.
    /// </summary>
    bool RelocateV3Header()
    {
        for (int i = 0; i < m_udpcacheLen; ++i)
        {
            if (m_udpcache[i] == 0x5A)
            {
                Array.Copy(m_udpcache, i, m_udpcache, 0, m_udpcacheLen - i);
                m_udpcacheLen = m_udpcacheLen - i;
                return true;
            }
        }

        m_udpcacheLen = 0;
        return false;
    }

    void OnSendProto(SendRefereeRobotProtoEvent ev)
    {
        // Encode runs outside the try, so a failure to serialize the proto is not caught here.
        byte[] data = Encode(ev);

        try
        {
            if (m_udpclient != null)
            {
                if(serverIP == null)
                {
                    Debug.LogError("Send Referee Robot Proto Error: ServerIP not Set!");
                    return;
                }
                // The whole frame goes out as one datagram.
                m_udpclient.Send(data, data.Length, serverIP);
            }
        }
        catch (Exception e)
        {
            Debug.LogError("Send Referee Robot Proto Error");
            Debug.LogError(e.Message);
            Debug.LogError(e.Source);
            Debug.LogError(e.StackTrace);
        }
    }

    /// <summary>
    /// Public and static, so frames can be built without the thread. A byte[] proto is used as the
    /// payload unchanged. The header carries flag 0x5A, the sender's robot type and id, receiver
    /// type 0x80 with id 0, and the converted proto id.
    /// </summary>
    public static byte[] Encode(SendRefereeRobotProtoEvent ev)
    {
        if(ev == null)
        {
            return null;
        }

        byte[] head = null;
        // A byte[] proto is a payload already built.
        byte[] protoData = ev.proto as byte[] ?? ProtoManager.StructToBytes(ev.proto);

        int v3HeaderLen = ProtoManager.GetV3HeaderLen();
        int v3dataLen = 0;
        if(protoData != null)
        {
            v3dataLen = protoData.Length;
        }

        ProtoV3Header header = new ProtoV3Header();

        header.flag = 0x5A;
        header.datalen = (ushort)v3dataLen;
        header.seqnum = 0;
        header.robot.type = (byte)ev.robot_type;
        header.robot.id = (byte)ev.robot_id;
        header.receiver.type = 0x80;
        header.receiver.id = 0;
        header.protoid = (ushort)RobotProtoIDConvertor.GetRobotCmdID(ev.protoid);

        // Zeroed before serializing; the real CRC8 is written into the header bytes afterwards.
        header.crc8 = 0;

        head = ProtoManager.StructToBytes(header);

        //注意：head 的最后一个字节是 v3header.crc8 字段
        head[v3HeaderLen - 1] = CRCCheck.GetCRC8(head, 0, v3HeaderLen - 1);

        // Header, payload and 2 CRC16 bytes; a 20-byte payload gives the header size plus 22.
        byte[] data = new byte[v3HeaderLen + v3dataLen + 2];
        Array.Copy(head, 0, data, 0, v3HeaderLen);

        if (protoData != null)
        {
            Array.Copy(protoData, 0, data, v3HeaderLen, v3dataLen);
        }

        UInt16 crc16 = CRCCheck.GetCRC16(data, 0, v3HeaderLen + v3dataLen);
        byte[] crc16bytes = BitConverter.GetBytes(crc16);
        Array.Copy(crc16bytes, 0, data, v3HeaderLen + v3dataLen, 2);

        return data;
    }

    void OnStartListenUDP(StartListenUDPEvent ev)
    {
        try
        {
            // Any open socket is closed first so the port is free to bind again; on failure the
            // client stays null, so polling returns false and sends are skipped.
            if(m_udpclient != null)
            {
                OnStopListenUDP();
            }
            m_udpclient = new UdpClient(REFEREE_ROBOT_PORT);
            Debug.Log("Udp Ready");
        }
        catch(Exception e)
        {
            m_udpclient = null;
            Debug.Log(e.Message);
        }
    }

    void OnStopListenUDP(StopListenUDPEvent ev)
    {
        try
        {
            if (m_udpclient != null)
            {
                m_udpclient.Close();
                m_udpclient = null;
                Debug.Log("Udp Closed");
            }
        }
        catch (Exception e)
        {
            Debug.Log(e.Message);
        }
    }

    void OnSetServerIP(SetServerIPEevent ev)
    {
        // Only the address comes from the event; the remote port is fixed at 62101.
        serverIP = new IPEndPoint(IPAddress.Parse(ev.IpAddress), 62101);
    }

    void OnSetListenPort(SetListenPortEvent ev)
    {
        // The new port is kept, so a later StartListenUDPEvent also binds it.
        REFEREE_ROBOT_PORT = ev.port;
        //stop udp port
        OnStopListenUDP();
        //restart
        m_udpclient = new UdpClient(REFEREE_ROBOT_PORT);
    }


    /// <summary>
    /// Same as the event handler, for callers that have no event.
    /// </summary>
    void OnStopListenUDP()
    {
        try
        {
            if (m_udpclient != null)
            {
                m_udpclient.Close();
                m_udpclient = null;
                Debug.Log("Udp Closed");
            }
        }
        catch (Exception e)
        {
            Debug.Log(e.Message);
        }
    }

    void OnDestroy()
    {
        if (m_udpclient != null)
        {
            if (m_udpclient.Client.Connected)
            {
                m_udpclient.Client.Disconnect(false);
            }
            m_udpclient.Close();
            m_udpclient = null;
        }
    }
}
