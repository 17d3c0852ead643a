/*
 * Runs this client's side of the simulator server's network objects. The instance is built on
 * first use of Instance, and only then are its three handlers registered with the main loop.
 * Outgoing RPC and sync messages get this client's simulator user id, are packed with their
 * ProtoDef id and are posted to the simulator loop. Incoming instantiation acks create prefabs and
 * tag their NetworkIdentity. RPCs and sync data are routed to the object with the matching network
 * id.
 */
using System;
using System.Reflection;
using Google.Protobuf;
using UnityEngine;

/// <summary>
/// The simulator server's network objects: creates the objects it announces, sends and runs RPCs
/// ([RMRpc] methods called by name on every client) and carries RobotSync data between clients.
/// </summary>
public class SimulatorNetworkManager
{
    /// <summary>
    /// Built on the first read of Instance and kept from then on.
    /// </summary>
    static SimulatorNetworkManager m_ins;

    INotifier notifier;

    /// <summary>
    /// The handlers exist only once this constructor has run, so Instance must be touched before
    /// these messages arrive.
    /// </summary>
    SimulatorNetworkManager()
    {
        notifier = new Notifier(ThreadPool.MainLoop);
        notifier.AddEvent(ProtoDef.InstantiationAck, new Action<RecvProtoEvent>(OnInstantiationAck));
        notifier.AddEvent(ProtoDef.SimulatorRpc, new Action<RecvProtoEvent>(OnRpc));
        notifier.AddEvent(ProtoDef.SyncProto, new Action<RecvProtoEvent>(OnSyncProto));
    }

    public static SimulatorNetworkManager Instance
    {
        get
        {
            if (m_ins == null)
            {
                m_ins = new SimulatorNetworkManager();
            }
            return m_ins;
        }
    }

    public void SendRPC(int netWorkId, string funcName, byte[] paras)
    {
        SimulatorClientProto.SimulatorRpc rpc = new SimulatorClientProto.SimulatorRpc();
        // Receivers compare this id with their own, as OnInstantiationAck does to set
        // bLocalPlayer.
        rpc.UserId = LoginManager.Instance.SimulatorNetworkUserID;
        rpc.NetWorkId = netWorkId;
        rpc.FuncName = funcName;
        rpc.Paras = ByteString.CopyFrom(paras);
        Send(ProtoDef.SimulatorRpc, rpc);
    }

    public void SendSyncProto(int netWorkId, string json)
    {
        SimulatorClientProto.SyncProto sync = new SimulatorClientProto.SyncProto();
        sync.UserId = LoginManager.Instance.SimulatorNetworkUserID;
        sync.NetWorkId = netWorkId;
        sync.RouteType = RouteType.ClientVar;
        sync.JsonContent = json;
        Send(ProtoDef.SyncProto, sync);
    }

    public void Send(int protoid, IMessage proto)
    {
        SendSimulatorServerMessage ev = new SendSimulatorServerMessage();
        // The cast keeps only the low 16 bits of protoid, so 65536 would be sent as 0.
        ev.data = Utility.SimulatorProtoPack(proto.ToByteArray(), (ushort)protoid);
        ThreadPool.SimulatorLoop.PostEvent(ev);
    }

    NetworkIdentity Find(int netWorkId)
    {
        // Scans the active NetworkIdentity objects on every call and returns the first one with
        // the id, or null when none has it.
        foreach (NetworkIdentity identity in GameObject.FindObjectsOfType<NetworkIdentity>())
        {
            if (identity.networkIdentity == netWorkId)
            {
                return identity;
            }
        }
        return null;
    }

    void OnInstantiationAck(RecvProtoEvent ev)
    {
        SimulatorClientProto.InstantiationAck ack = (SimulatorClientProto.InstantiationAck)ev.proto;
        Vector3 position = new Vector3(ack.Position.X, ack.Position.Y, ack.Position.Z);
        Quaternion rotation = new Quaternion(ack.Rotation.X, ack.Rotation.Y, ack.Rotation.Z, ack.Rotation.W);
        // ObjectType is used directly as the index into prefabNetObjects.
        GameObject obj = GameObject.Instantiate(PrefabManager.prefabNetObjects[ack.ObjectType], position, rotation);
        NetworkIdentity identity = obj.GetComponent<NetworkIdentity>();
        identity.userid = ack.UserId;
        identity.networkIdentity = ack.NetWorkId;
        // Only the object this client asked for counts as local, so its RobotSync sends data and
        // OnSyncProto ignores updates for it.
        identity.bLocalPlayer = ack.UserId == LoginManager.Instance.SimulatorNetworkUserID;
    }

    void OnRpc(RecvProtoEvent ev)
    {
        SimulatorClientProto.SimulatorRpc rpc = (SimulatorClientProto.SimulatorRpc)ev.proto;
        NetworkIdentity identity = Find(rpc.NetWorkId);
        if (identity == null)
        {
            return;
        }
        // Every component is checked, so two components with a matching method both get the call.
        foreach (MonoBehaviour behaviour in identity.GetComponents<MonoBehaviour>())
        {
            // Finds public methods only; an overloaded name makes GetMethod throw
            // AmbiguousMatchException.
            MethodInfo method = behaviour.GetType().GetMethod(rpc.FuncName);
            // A matching name without [RMRpc] is skipped.
            if (method != null && method.IsDefined(typeof(RMRpcAttribute), true))
            {
                // The method gets the raw parameter bytes as its single argument, so it must take
                // one byte[] parameter or Invoke throws.
                method.Invoke(behaviour, new object[] { rpc.Paras.ToByteArray() });
            }
        }
    }

    /// <summary>
    /// The copies on this client take the data; the local robot's own data comes back unused.
    /// </summary>
    void OnSyncProto(RecvProtoEvent ev)
    {
        SimulatorClientProto.SyncProto sync = (SimulatorClientProto.SyncProto)ev.proto;
        NetworkIdentity identity = Find(sync.NetWorkId);
        if (identity == null || identity.bLocalPlayer)
        {
            return;
        }
        // Objects without a RobotSync ignore the data.
        RobotSync robotSync = identity.GetComponent<RobotSync>();
        if (robotSync != null)
        {
            robotSync.robotNetData.Deserialize(sync.JsonContent);
        }
    }
}
