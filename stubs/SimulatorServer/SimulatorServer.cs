// Stand-in of the game's simulator server, so that simulator-mode clients can log in, have their
// robots created and see each other's; not a rebuilt server. It uses the client's own message
// types, ids and framing (Utility.SimulatorProtoPack), and the referee server stand-in's TCP side.
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using Google.Protobuf;
using SimulatorClientProto;

/// <summary>
/// Listens on port 15863. Answers each SimulatorLoginReq with a SimulatorLoginAck (result 0) and
/// sends that client the InstantiationAck of every object that exists; gives the object of each
/// InstantiationReq the next network id and sends its InstantiationAck to every logged-in client;
/// relays SimulatorRpc and SyncProto to every logged-in client, the sender included.
/// </summary>
public class SimulatorServer : StandInServer
{
    public const int Port = 15863;

    // The InstantiationAck frame of each object, in order of creation.
    readonly List<byte[]> m_objects = new List<byte[]>();

    public void Start()
    {
        Listen(Port);
    }

    protected override void Read(Client c, NetworkStream stream)
    {
        SimulatorNetBuffer buffer = new SimulatorNetBuffer(4096);
        byte[] cache = new byte[4096];
        int n;
        while ((n = stream.Read(cache, 0, cache.Length)) > 0)
        {
            buffer.EnqueuePack(cache, n);
            byte[] pkg;
            while ((pkg = buffer.DequeuePack()) != null)
            {
                OnFrame(c, pkg);
            }
        }
    }

    /// <summary>pkg is a whole frame: length, message id, message.</summary>
    void OnFrame(Client c, byte[] pkg)
    {
        if (pkg.Length < 4)
        {
            return;
        }
        int id = ProtobufConverter.GetProtoIdFromBytesPackWithLen(pkg);
        byte[] body = new byte[pkg.Length - 4];
        Array.Copy(pkg, 4, body, 0, body.Length);
        // One at a time, so that a client logging in gets each object once.
        lock (m_clients)
        {
            if (id == ProtoDef.SimulatorLoginReq)
            {
                c.userId = SimulatorLoginReq.Parser.ParseFrom(body).UserId;
                Console.WriteLine("Login of user " + c.userId);
                Send(c, Frame(ProtoDef.SimulatorLoginAck, new SimulatorLoginAck()));
                foreach (byte[] frame in m_objects)
                {
                    Send(c, frame);
                }
            }
            else if (c.userId >= 0 && id == ProtoDef.InstantiationReq)
            {
                InstantiationReq req = InstantiationReq.Parser.ParseFrom(body);
                InstantiationAck ack = new InstantiationAck
                {
                    UserId = req.UserId, NetWorkId = m_objects.Count + 1, ObjectType = req.ObjectType,
                    ParentId = req.ParentId, Position = req.Position, Rotation = req.Rotation,
                };
                Console.WriteLine("Object " + ack.NetWorkId + " of type " + ack.ObjectType + " for user " + ack.UserId);
                m_objects.Add(Frame(ProtoDef.InstantiationAck, ack));
                Broadcast(m_objects[m_objects.Count - 1]);
            }
            else if (c.userId >= 0 && (id == ProtoDef.SimulatorRpc || id == ProtoDef.SyncProto))
            {
                Broadcast(pkg);
            }
        }
    }

    void Broadcast(byte[] frame)
    {
        foreach (Client c in m_clients)
        {
            if (c.userId >= 0)
            {
                Send(c, frame);
            }
        }
    }

    static byte[] Frame(int id, IMessage message)
    {
        return Utility.SimulatorProtoPack(message.ToByteArray(), (ushort)id);
    }
}
