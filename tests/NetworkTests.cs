/*
 * Tests post events to a ThreadPool loop, play the far side of the link with a real UDP or TCP
 * socket or a Pty, and wait with Game.Next for the event the loop posts back. AssertFrame and
 * Frame capture the 0x5A framing shared by the robot gate, the video serial port and the referee
 * server's login exchange, so valid frames can be built and single bytes corrupted. The student PC
 * link uses A5 frames from CommunicationCompiler. The simulator link uses SimulatorProtoPack, and
 * its ring buffer is also checked on its own.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Google.Protobuf;
using SimulatorClientProto;
using Xunit;

/// <summary>
/// Each link of the client to the outside, run over real sockets and pseudo-terminals.
/// </summary>
public class NetworkTests
{
    public NetworkTests()
    {
        Game.Start();
    }

    /// <summary>
    /// Checks a frame as RMRobotGateThread.Encode builds it: 0x5A header ending in its CRC8,
    /// payload, CRC16.
    /// </summary>
    static void AssertFrame(byte[] frame, int protoid, byte[] payload)
    {
        int head = ProtoManager.GetV3HeaderLen();
        // Two bytes beyond header and payload hold the CRC16, so a 10-byte payload gives a frame
        // of head + 12 bytes.
        Assert.Equal(head + payload.Length + 2, frame.Length);
        Assert.Equal(0x5A, frame[0]);
        Assert.Equal(payload.Length, BitConverter.ToUInt16(frame, 1));
        // The protoid takes the two bytes just before the header's final CRC8 byte; that CRC8
        // covers every header byte before it, and the CRC16 covers header and payload together.
        Assert.Equal(protoid, BitConverter.ToUInt16(frame, head - 3));
        Assert.Equal(CRCCheck.GetCRC8(frame, 0, head - 1), frame[head - 1]);
        Assert.Equal(payload, frame.Skip(head).Take(payload.Length));
        Assert.Equal(CRCCheck.GetCRC16(frame, 0, frame.Length - 2), BitConverter.ToUInt16(frame, frame.Length - 2));
    }

    static byte[] Frame(int protoid, object proto)
    {
        return RMRobotGateThread.Encode(new SendRefereeRobotProtoEvent(protoid) { proto = proto });
    }

    [Fact]
    public void RobotGate()
    {
        using UdpClient referee = new UdpClient(new IPEndPoint(IPAddress.Loopback, 62101));
        // A missing frame then fails Receive after 5 s instead of blocking the test.
        referee.Client.ReceiveTimeout = 5000;
        ThreadPool.RMRobotGateLoop.PostEvent(new SetServerIPEevent { IpAddress = "127.0.0.1" });
        // Sends a message and returns the port it comes from.
        Func<int> sendOne = () =>
        {
            AmorLife life = new AmorLife { amorId = 2, golf_count = 5 };
            ThreadPool.RMRobotGateLoop.PostEvent(new SendRefereeRobotProtoEvent(ProtoDef.AmorLifeReq) { proto = life });
            IPEndPoint from = null;
            AssertFrame(referee.Receive(ref from), ProtoDef.AmorLifeReq, ProtoManager.StructToBytes(life));
            // The source port is the gate's listening port, so the gate sends from the socket it
            // receives on: 60000 by default, 60001 after SetListenPortEvent.
            return from.Port;
        };
        Assert.Equal(60000, sendOne());

        // Frames with a bad CRC8, a bad length or a bad payload and one of an id without a type do
        // not hold up the next one, and the bad payload is not posted.
        QueryRobotInfoResult info = new QueryRobotInfoResult { app_version = 7, deviceId = new byte[12] };
        byte[] good = Frame(ProtoDef.QueryInfoResult, info);
        byte[] badCrc = (byte[])good.Clone();
        badCrc[ProtoManager.GetV3HeaderLen() - 1] ^= 0xFF;
        byte[] badLen = (byte[])good.Clone();
        // Byte 2 lies in the length field, so the declared length no longer matches the datagram.
        badLen[2] = 0x20;
        byte[] badPayload = (byte[])good.Clone();
        // This changes one payload byte and leaves the header and its CRC8 as they were.
        badPayload[ProtoManager.GetV3HeaderLen() + 4] = 6;
        foreach (byte[] data in new[] { badCrc, badLen, Frame(ProtoDef.QueryInfo, null), badPayload, good })
        {
            referee.Send(data, data.Length, "127.0.0.1", 60000);
        }
        // The first QueryInfoResult posted is taken; with the broken frames ahead of it dropped,
        // it carries app_version 7 from the good frame.
        RecvProtoEvent ev = Game.Next<RecvProtoEvent>(ProtoDef.QueryInfoResult);
        Assert.Equal(7u, ((QueryRobotInfoResult)ev.proto).app_version);

        ThreadPool.RMRobotGateLoop.PostEvent(new SetListenPortEvent { port = 60001 });
        try
        {
            Assert.Equal(60001, sendOne());
            referee.Send(good, good.Length, "127.0.0.1", 60001);
            Assert.NotNull(Game.Next<RecvProtoEvent>(ProtoDef.QueryInfoResult));
        }
        finally
        {
            // Restored in finally so later tests find the gate on 60000 again, which the last
            // sendOne confirms.
            ThreadPool.RMRobotGateLoop.PostEvent(new SetListenPortEvent { port = 60000 });
        }
        Assert.Equal(60000, sendOne());
    }

    [Fact]
    public void StudentPc()
    {
        // The listener binds the host's last IPv4 address.
        IPAddress ip = Dns.GetHostEntry(Dns.GetHostName()).AddressList.Last(a => a.AddressFamily == AddressFamily.InterNetwork);
        TcpClient pc = null;
        Stopwatch sw = Stopwatch.StartNew();
        // The listener may not be up yet, so connecting is retried every 50 ms; once 5 s have
        // passed, the filter lets the SocketException through and the test fails.
        while (pc == null)
        {
            // A socket is not reused after a failed connect.
            try
            {
                pc = new TcpClient(ip.ToString(), 62715);
            }
            catch (SocketException) when (sw.ElapsedMilliseconds < 5000)
            {
                Thread.Sleep(50);
            }
        }
        Assert.True(Game.PumpUntil(() => ClientDataManager.Instance.studentLoginStatus == StudentLoginStatus.Connected));
        NetworkStream stream = pc.GetStream();
        stream.ReadTimeout = 5000;

        byte[] beat = new byte[135];
        // A heartbeat arrives unprompted once the link is up; only its first seven bytes are
        // fixed, with byte 4 being the CRC8 of bytes 0 to 3.
        stream.ReadExactly(beat);
        Assert.Equal(new byte[] { 0xA5, 0x82, 0x00, 0x00, CRCCheck.GetCRC8(beat, 0, 4), 0x90, 0x01 }, beat.Take(7));

        byte[] body = Enumerable.Range(0, 128).Select(i => (byte)i).ToArray();
        byte[] frame = CommunicationCompiler.Encoder_A5(new CommunicationByteData { cmd = 7, data = body });
        // Three stray bytes precede the frame; the reader skips them to the A5 start and posts cmd
        // 7 with the body intact.
        stream.Write(new byte[] { 1, 2, 3 }.Concat(frame).ToArray());
        CommunicationByteData got = (CommunicationByteData)Game.Next<RecvProtoEvent>(ProtoDef.StudentPCToClient).proto;
        Assert.Equal(7, got.cmd);
        Assert.Equal(body, got.data);

        // Heartbeats and this frame are 135 bytes each.
        ThreadPool.StudentPCLoop.PostEvent(new SendStudentPcProtoEvent(frame));
        // Heartbeats can arrive before the sent frame, so 135-byte chunks are read until one
        // equals it.
        while (!beat.SequenceEqual(frame))
        {
            stream.ReadExactly(beat);
        }

        pc.Close();
        Assert.True(Game.PumpUntil(() => ClientDataManager.Instance.studentLoginStatus == StudentLoginStatus.NonConnected));
    }

    [Fact]
    public void SimulatorLink()
    {
        TcpListener server = new TcpListener(IPAddress.Loopback, 0);
        server.Start();
        int port = ((IPEndPoint)server.LocalEndpoint).Port;
        // A connect left pending (the server's queue is full) and given up neither reports nor
        // closes the next one.
        TcpListener full = new TcpListener(IPAddress.Loopback, 0);
        full.Start(0);
        int fullPort = ((IPEndPoint)full.LocalEndpoint).Port;
        using TcpClient filler = new TcpClient("127.0.0.1", fullPort);
        ThreadPool.SimulatorLoop.PostEvent(new StartConnectSimulatorServerEvent { ipAddress = "127.0.0.1", port = fullPort });
        ThreadPool.SimulatorLoop.PostEvent(new DisconnectSimulatorServer());
        ThreadPool.SimulatorLoop.PostEvent(new StartConnectSimulatorServerEvent { ipAddress = "127.0.0.1", port = port });
        Assert.Equal(1, Game.Next<SimulatorServerConnectionResult>(CommandID.SimulatorServerConnectionResult).result);
        full.Stop();
        using (TcpClient peer = server.AcceptTcpClient())
        {
            NetworkStream stream = peer.GetStream();
            SyncProto sync = new SyncProto { UserId = 3, NetWorkId = 9, JsonContent = "{\"x\":1.5}" };
            byte[] pack = Utility.SimulatorProtoPack(sync.ToByteArray(), (ushort)ProtoDef.SyncProto);
            // The frame arrives split after 3 bytes with a pause between, so the reader must join
            // partial reads before decoding.
            stream.Write(pack, 0, 3);
            Thread.Sleep(100);
            stream.Write(pack, 3, pack.Length - 3);
            Assert.Equal(sync, Game.Next<RecvProtoEvent>(ProtoDef.SyncProto).proto);

            // Outgoing data is written to the socket as given, so the peer reads back exactly the
            // packed bytes.
            ThreadPool.SimulatorLoop.PostEvent(new SendSimulatorServerMessage { data = pack });
            byte[] sent = new byte[pack.Length];
            stream.ReadTimeout = 5000;
            stream.ReadExactly(sent);
            Assert.Equal(pack, sent);

            // The server closing the link closes the client's end too.
            peer.Client.Shutdown(SocketShutdown.Send);
            Assert.Equal(0, stream.Read(sent, 0, sent.Length));
        }
        server.Stop();

        ThreadPool.SimulatorLoop.PostEvent(new StartConnectSimulatorServerEvent { ipAddress = "127.0.0.1", port = port });
        Assert.Equal(-1, Game.Next<SimulatorServerConnectionResult>(CommandID.SimulatorServerConnectionResult).result);
    }

    [Fact]
    public void SimulatorNetBufferReadsFramesWhole()
    {
        SimulatorNetBuffer buffer = new SimulatorNetBuffer(16);
        byte[] a = Utility.SimulatorProtoPack(new byte[] { 1, 2, 3, 4, 5, 6 }, 306);
        byte[] b = Utility.SimulatorProtoPack(new byte[] { 7, 8, 9 }, 309);
        // a packs 6 payload bytes into 10 and b packs 3 into 7, as the positions below imply: 10 +
        // 10 wraps to 4 in a 16-byte buffer.
        buffer.EnqueuePack(a, a.Length);
        Assert.Equal(a, buffer.DequeuePack());
        // From position 10 of 16: a frame in two parts, the second wrapping round.
        buffer.EnqueuePack(a, 4);
        // An incomplete frame yields null, and its bytes stay queued for the next call.
        Assert.Null(buffer.DequeuePack());
        buffer.EnqueuePack(a.Skip(4).ToArray(), a.Length - 4);
        Assert.Equal(a, buffer.DequeuePack());
        // From position 4: b, then more than the buffer holds, which extends it with a wrapped frame inside.
        buffer.EnqueuePack(b, b.Length);
        // b and then a need 17 bytes, one more than the 16 the buffer holds, so the buffer grows
        // before anything is dequeued.
        buffer.EnqueuePack(a, a.Length);
        buffer.EnqueuePack(a, a.Length);
        Assert.Equal(b, buffer.DequeuePack());
        Assert.Equal(a, buffer.DequeuePack());
        Assert.Equal(a, buffer.DequeuePack());
        Assert.Null(buffer.DequeuePack());
    }

    [Fact]
    public void RefereeServerLink()
    {
        RefereeServer server = new RefereeServer(null);
        server.Start();
        try
        {
            UINetManager.Instance.Connect(ConfigManager.Instance.ServerIP, RefereeServer.Port);
            Assert.NotNull(Game.Next<ConnectClientTcpSuccssEvent>(EventDef.ConnectClientTcpSuccess));
            // A zeroed 16-byte name with user id 53; result 0 in the ack means the login is
            // accepted.
            ClientLoginReq login = new ClientLoginReq { client_name = new byte[16], user_id = 53 };
            UINetManager.Instance.SendProto(ProtoDef.LoginClientReq, ProtoManager.StructToBytes(login));
            Assert.Equal(0u, ((ClientLoginAck)Game.Next<RecvProtoEvent>(ProtoDef.LoginClientAck).proto).result);

            using TcpClient other = new TcpClient("127.0.0.1", RefereeServer.Port);
            // A second link with the same user id gets result 1 while the first link is open.
            Assert.Equal(1u, Login(other, login));
            // Once the client's link is closed, the user id is free.
            UINetManager.Instance.CloseConnect();
            Stopwatch sw = Stopwatch.StartNew();
            // The server frees the id only after it notices the close, so the login is repeated
            // for up to 5 s.
            while (Login(other, login) != 0u)
            {
                Assert.True(sw.ElapsedMilliseconds < 5000);
                Thread.Sleep(50);
            }
        }
        finally
        {
            server.Stop();
        }
    }

    static uint Login(TcpClient tcp, ClientLoginReq login)
    {
        byte[] frame = Frame(ProtoDef.LoginClientReq, login);
        NetworkStream stream = tcp.GetStream();
        stream.ReadTimeout = 5000;
        stream.Write(frame, 0, frame.Length);
        // Room for a header, the largest payload a ushort length allows and the CRC16, so any one
        // frame fits.
        byte[] cache = new byte[ProtoManager.GetV3HeaderLen() + ushort.MaxValue + 2];
        int len = 0;
        ClientLoginAck ack = null;
        while (ack == null)
        {
            len += stream.Read(cache, len, cache.Length - len);
            // Decode's return is used as the count of bytes still held at the front of cache, so
            // part of a frame waits there for the next read.
            len = UINetThread.Decode(cache, len, (header, payload) =>
            {
                if (header.protoid == ProtoDef.LoginClientAck)
                {
                    ack = (ClientLoginAck)ProtoManager.BytesToStruct(payload, 0, typeof(ClientLoginAck));
                }
            });
        }
        return ack.result;
    }

    [Fact]
    public void VideoSerial()
    {
        using Pty pty = new Pty("COM72");
        ThreadPool.VideoPortLoop.PostEvent(new VideoOpenSerialPortEvent { portname = "COM72" });
        Assert.Equal("Connected : COM72", Game.Next<VideoUpdateSerialPortStatusEvent>(EventDef.VideoUpdateSerialPortStatus).msg);

        DUSS_MB_CMD_HDVT_SET_CONFIG__INFO info = new DUSS_MB_CMD_HDVT_SET_CONFIG__INFO { configuration_id = 15, freq_id = 3, camp_freq = 17, freq = 3 };
        ThreadPool.VideoPortLoop.PostEvent(new VideoSendSerialProtoEvent(ProtoDef.CMD_ID_SET_FREQ_ID) { proto = info });
        // 22 bytes is one whole frame in the same 0x5A format as the robot gate.
        AssertFrame(pty.Read(22), ProtoDef.CMD_ID_SET_FREQ_ID, ProtoManager.StructToBytes(info));
        ThreadPool.VideoPortLoop.PostEvent(new VideoCloseSerialPortEvent());
    }
}
