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
/// logged-in client.
/// </summary>
public class RefereeServer
{
    public const int Port = 15862;

    class Client
    {
        public TcpClient tcp;
        public int userId = -1;
    }

    // Frames, built once.
    readonly List<byte[]> m_messages = new List<byte[]>();
    byte[] m_sync = Frame(ProtoDef.ServerSyncAck, new ServerSync());
    readonly List<Client> m_clients = new List<Client>();
    TcpListener m_listener;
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
            byte[] frame = Frame(id, (entry["fields"] ?? new JObject()).ToObject(type));
            m_messages.Add(frame);
            if (id == ProtoDef.ServerSyncAck)
            {
                m_sync = frame;
            }
        }
    }

    public void Start()
    {
        m_listener = new TcpListener(IPAddress.Any, Port);
        m_listener.Start();
        Thread accept = new Thread(Accept);
        accept.IsBackground = true;
        accept.Start();
        m_timer = new Timer(SendSync, null, 1000, 1000);
    }

    public void Stop()
    {
        m_timer.Dispose();
        m_listener.Stop();
        lock (m_clients)
        {
            foreach (Client c in m_clients)
            {
                c.tcp.Close();
            }
            m_clients.Clear();
        }
    }

    void Accept()
    {
        try
        {
            while (true)
            {
                Client c = new Client();
                c.tcp = m_listener.AcceptTcpClient();
                lock (m_clients)
                {
                    m_clients.Add(c);
                }
                Thread serve = new Thread(() => Serve(c));
                serve.IsBackground = true;
                serve.Start();
            }
        }
        catch (SocketException)
        {
            // The listener was stopped.
        }
    }

    void Serve(Client c)
    {
        byte[] cache = new byte[ProtoManager.GetV3HeaderLen() + ushort.MaxValue + 2];
        int len = 0;
        try
        {
            NetworkStream stream = c.tcp.GetStream();
            int n;
            while ((n = stream.Read(cache, len, cache.Length - len)) > 0)
            {
                len = UINetThread.Decode(cache, len + n, (header, payload) => OnFrame(c, header, payload));
            }
        }
        catch (Exception)
        {
            // Dropped, or the server was stopped.
        }
        lock (m_clients)
        {
            m_clients.Remove(c);
        }
        c.tcp.Close();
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

    static byte[] Frame(int id, object proto)
    {
        SendRefereeRobotProtoEvent ev = new SendRefereeRobotProtoEvent(id);
        ev.proto = proto;
        return RMRobotGateThread.Encode(ev);
    }

    static void Send(Client c, byte[] frame)
    {
        try
        {
            lock (c)
            {
                c.tcp.GetStream().Write(frame, 0, frame.Length);
            }
        }
        catch (Exception)
        {
            // The reading thread sees the drop.
        }
    }
}
