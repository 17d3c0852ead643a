// Stand-in of the game's server (the referee server), so that the client can log in and be fed
// here; not a rebuilt server. It uses the client's own message types, ids and framing.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Newtonsoft.Json.Linq;

/// <summary>
/// Listens on port 15862 for clients and speaks the frames RMRobotGateThread.Encode builds. Answers
/// each ClientLoginReq with a ClientLoginAck, result 1 when that user id is logged in on another
/// live connection and else 0; then sends the logged-in client the messages of the message file in
/// order. Every second it repeats the last ServerSync (of the file, else a blank one) to every
/// logged-in client. Its robot side, on UDP 62101, answers each RobotLoginReq with a RobotLoginAck to
/// the port the robot gives and then sends that robot the robot messages (ids below 100) of the file.
/// </summary>
public class RefereeServer : StandInServer
{
    public const int Port = 15862;
    public const int RobotPort = 62101;

    // Frames, built once.
    readonly List<byte[]> m_messages = new List<byte[]>();
    // Robot messages, framed for each robot.
    readonly List<KeyValuePair<int, object>> m_robotMessages = new List<KeyValuePair<int, object>>();
    byte[] m_sync = Frame(ProtoDef.ServerSyncAck, new ServerSync());
    UdpClient m_robots;
    Timer m_timer;

    /// <summary>
    /// messageFile, if given, is a JSON array of {"id": ProtoDef id, "fields": {"field": value}};
    /// each entry is read into the message type ProtoDef registers for its id.
    /// </summary>
    public RefereeServer(string messageFile)
    {
        if (messageFile == null)
        {
            return;
        }
        foreach (JToken entry in JArray.Parse(File.ReadAllText(messageFile)))
        {
            int id = (int)entry["id"];
            Type type = ProtoDef.GetType(id);
            if (type == null)
            {
                throw new InvalidDataException(messageFile + ": no message type for id " + id);
            }
            object proto = (entry["fields"] ?? new JObject()).ToObject(type);
            if (id < 100)
            {
                m_robotMessages.Add(new KeyValuePair<int, object>(id, proto));
                continue;
            }
            byte[] frame = Frame(id, proto);
            m_messages.Add(frame);
            if (id == ProtoDef.ServerSyncAck)
            {
                m_sync = frame;
            }
        }
    }

    public void Start()
    {
        Listen(Port);
        m_timer = new Timer(SendSync, null, 1000, 1000);
        m_robots = new UdpClient(new IPEndPoint(IPAddress.Any, RobotPort));
        Thread robots = new Thread(ServeRobots);
        robots.IsBackground = true;
        robots.Start();
    }

    public override void Stop()
    {
        m_timer.Dispose();
        m_robots.Close();
        base.Stop();
    }

    protected override void Read(Client c, NetworkStream stream)
    {
        byte[] cache = new byte[ProtoManager.GetV3HeaderLen() + ushort.MaxValue + 2];
        int len = 0;
        int n;
        while ((n = stream.Read(cache, len, cache.Length - len)) > 0)
        {
            len = UINetThread.Decode(cache, len + n, (header, payload) => OnFrame(c, header, payload));
        }
    }

    void OnFrame(Client c, ProtoV3Header header, byte[] payload)
    {
        if (header.protoid != ProtoDef.LoginClientReq)
        {
            return;
        }
        ClientLoginReq req = (ClientLoginReq)ProtoManager.BytesToStruct(payload, 0, typeof(ClientLoginReq));
        if (req == null)
        {
            return;
        }
        bool taken;
        lock (m_clients)
        {
            taken = m_clients.Exists(o => o != c && o.userId == req.user_id);
            if (!taken)
            {
                c.userId = req.user_id;
            }
        }
        Console.WriteLine("Login of user " + req.user_id + (taken ? ": already logged in" : ": ok"));
        ClientLoginAck ack = new ClientLoginAck();
        ack.result = taken ? 1u : 0u;
        Send(c, Frame(ProtoDef.LoginClientAck, ack));
        if (!taken)
        {
            foreach (byte[] frame in m_messages)
            {
                Send(c, frame);
            }
        }
    }

    void ServeRobots()
    {
        try
        {
            while (true)
            {
                IPEndPoint from = null;
                byte[] datagram = m_robots.Receive(ref from);
                UINetThread.Decode(datagram, datagram.Length, (header, payload) => OnRobotFrame(from, header, payload));
            }
        }
        catch (Exception)
        {
            // The server was stopped.
        }
    }

    void OnRobotFrame(IPEndPoint from, ProtoV3Header header, byte[] payload)
    {
        if (header.protoid != ProtoDef.RobotLoginReq)
        {
            return;
        }
        object req = ProtoManager.BytesToStruct(payload, 0, typeof(RobotLoginReq));
        if (req == null)
        {
            return;
        }
        // robot_version is 0x31410000 plus the robot's UDP port.
        IPEndPoint robot = new IPEndPoint(from.Address, (int)(((RobotLoginReq)req).robot_version - 0x31410000u));
        Console.WriteLine("Login of robot " + header.robot.id + " on port " + robot.Port);
        List<byte[]> frames = new List<byte[]> { Frame(ProtoDef.RobotLoginAck, new RobotLoginAck(), header.robot.id) };
        foreach (KeyValuePair<int, object> m in m_robotMessages)
        {
            frames.Add(Frame(m.Key, m.Value, header.robot.id));
        }
        foreach (byte[] frame in frames)
        {
            m_robots.Send(frame, frame.Length, robot);
        }
    }

    void SendSync(object state)
    {
        List<Client> clients;
        lock (m_clients)
        {
            clients = m_clients.FindAll(c => c.userId >= 0);
        }
        foreach (Client c in clients)
        {
            Send(c, m_sync);
        }
    }

    static byte[] Frame(int id, object proto, int robotId = 0)
    {
        SendRefereeRobotProtoEvent ev = new SendRefereeRobotProtoEvent(id);
        ev.proto = proto;
        ev.robot_id = robotId;
        return RMRobotGateThread.Encode(ev);
    }
}
