/*
 * Runs the host in simulator mode against test referee and simulator servers, with a TCP peer
 * acting as a second client. xUnit builds a new instance per test, so the constructor and Dispose
 * run around each test. The constructor writes referee.json, starts both servers, records what the
 * robots send the referee and logs seat 3 in. It has the peer log in as 113 and spawn a standard
 * robot, then picks out the two RefereeSystems by user id. Dispose closes the links and servers
 * and restores the shared singletons and the directory. The helpers frame peer traffic, snapshot
 * referee reports and fire Unity messages directly.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using Google.Protobuf;
using SimulatorClientProto;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Simulator mode through the start: the host's scene with isRMClient off, the referee and simulator
/// server stand-ins, seat 3 logged in, and a peer on the simulator server that logs in as seat 13
/// and asks for its standard robot, turned a quarter to the right.
/// </summary>
public class SimulatedRobotTests : IDisposable
{
    readonly ClientDataManager m_data = ClientDataManager.Instance;
    /// <summary>
    /// Each test gets its own directory, since referee.json is opened by a relative path.
    /// </summary>
    readonly string m_dir = Directory.CreateTempSubdirectory().FullName;
    readonly string m_oldDir = Directory.GetCurrentDirectory();
    readonly SimulatorServer m_simulator = new SimulatorServer();
    readonly RefereeServer m_referee;
    // What the robots send the referee, as the robot gate takes it.
    readonly ConcurrentQueue<SendRefereeRobotProtoEvent> m_toReferee = new ConcurrentQueue<SendRefereeRobotProtoEvent>();
    /// <summary>
    /// This is kept in a field so that Dispose removes the same delegate it registered.
    /// </summary>
    readonly Action<SendRefereeRobotProtoEvent> m_record;
    readonly TcpClient m_peer;
    readonly RefereeSystem m_local, m_remote;

    public SimulatedRobotTests()
    {
        Game.Start();
        EngineLoop.Reset();
        Directory.SetCurrentDirectory(m_dir);
        // Entry 7 gives hp 50 of 200 and entry 57 gives game progress 5. RefereeLink waits for
        // both, and the 0.25 hp bar follows from 50/200.
        File.WriteAllText("referee.json", "[{\"id\": 7, \"fields\": {\"data\": {\"curhp\": 50, \"maxhp\": 200}}}, {\"id\": 57, \"fields\": {\"gameProgress\": 5}}]");
        m_referee = new RefereeServer("referee.json");
        m_referee.Start();
        m_simulator.Start();
        m_record = ev => m_toReferee.Enqueue(ev);
        // This is registered before login, so the robot's login request is captured too.
        ThreadPool.RMRobotGateLoop.AddEvent(CommandID.SendRefereeRobotProtoEvent, m_record);
        m_data.isRMClient = false;
        // The referee's base data gives seat 3 a standard robot.
        m_data.robotsData[3].robotType = (byte)common.RobotType.STANDARD;
        Scene.LoginSeat(Game.BuildScene().transform.parent.gameObject, 3);

        m_peer = new TcpClient("127.0.0.1", SimulatorServer.Port);
        // A 5 s read timeout makes Receive fail instead of hanging when nothing matching arrives.
        m_peer.GetStream().ReadTimeout = 5000;
        Send(ProtoDef.SimulatorLoginReq, new SimulatorLoginReq { UserId = 113 });
        Instantiate(common.RobotType.STANDARD);
        Assert.True(Game.PumpUntil(() => GameObject.FindObjectsOfType<RefereeSystem>().Length == 2));
        // User ids are the seat plus 100, as in the convertor test: seat 3 is 103, the local
        // robot, and the peer's seat 13 is 113.
        m_local = GameObject.FindObjectsOfType<RefereeSystem>().Single(r => r.networkId.userid == 103);
        m_remote = GameObject.FindObjectsOfType<RefereeSystem>().Single(r => r.networkId.userid == 113);
    }

    public void Dispose()
    {
        ThreadPool.RMRobotGateLoop.RemoveEvent(CommandID.SendRefereeRobotProtoEvent, m_record);
        m_peer.Close();
        // The link closes before the server does, which would end the simulator thread.
        ThreadPool.SimulatorLoop.PostEvent(new DisconnectSimulatorServer());
        UINetManager.Instance.CloseConnect();
        // Gives the posted disconnect time to run before the servers stop.
        Thread.Sleep(100);
        m_simulator.Stop();
        m_referee.Stop();
        // Undoes what the constructor and tests changed on the shared singletons.
        LoginManager.Instance.SimulatorNetworkUserID = 0;
        RefereeSystemManager.Instance.GameProgress = 0;
        m_data.isRMClient = true;
        m_data.LoginStatus = 0;
        m_data.robotsData[3].robotType = 0;
        m_data.rdata = m_data.robotsData[0];
        EngineLoop.Reset();
        Directory.SetCurrentDirectory(m_oldDir);
        Directory.Delete(m_dir, true);
    }

    void Send(int id, IMessage message)
    {
        // Serializes the protobuf message and packs it with its id for the simulator server.
        m_peer.GetStream().Write(Utility.SimulatorProtoPack(message.ToByteArray(), (ushort)id));
    }

    void Instantiate(common.RobotType type)
    {
        Send(ProtoDef.InstantiationReq, new InstantiationReq
        {
            UserId = 113, ObjectType = (int)type, Position = new SimulatorClientProto.Vector3(),
            Rotation = new SimulatorClientProto.Quaternion { Y = MathF.Sqrt(0.5f), W = MathF.Sqrt(0.5f) },
        });
    }

    /// <summary>The next message of that id that the server sends the peer and that matches.</summary>
    T Receive<T>(int id, Func<T, bool> match) where T : class
    {
        // Each frame read here is a 2-byte length read with BitConverter, then that many bytes.
        // The first two of those bytes are the message id and the rest is the protobuf body.
        // Frames with another id, another type or a failed match are dropped. ReadExactly throws
        // on a closed stream or a timeout.
        NetworkStream stream = m_peer.GetStream();
        while (true)
        {
            byte[] len = new byte[2];
            stream.ReadExactly(len);
            byte[] rest = new byte[BitConverter.ToUInt16(len, 0)];
            stream.ReadExactly(rest);
            if (BitConverter.ToUInt16(rest, 0) == id && ProtobufConverter.Deserialize(rest.Skip(2).ToArray(), typeof(T)) is T m && match(m))
            {
                return m;
            }
        }
    }

    /// <summary>The payloads of that id that reached the robot gate so far.</summary>
    byte[][] ToReferee(int protoid)
    {
        // Returns a snapshot of the queue so far, with each proto marshalled to bytes for
        // comparison with expected structs.
        return m_toReferee.Where(e => e.protoid == protoid).Select(e => ProtoManager.StructToBytes(e.proto)).ToArray();
    }

    /// <summary>Until the referee's messages after the login ack have arrived, then one frame.</summary>
    void RefereeLink()
    {
        // The frames on either side of the wait let per-frame logic run before and after the
        // referee's login ack, hp and game progress arrive.
        Game.Frame(0.0625f);
        Assert.True(Game.PumpUntil(() => m_local.bConnected && m_local.robotData.downRobotData.maxhp == 200 && RefereeSystemManager.Instance.GameProgress == 5));
        Game.Frame(0.0625f);
    }

    static T Tagged<T>(string tag) where T : Component
    {
        // The object is named and tagged alike, so it passes tag checks in the handlers it is
        // given to.
        GameObject go = new GameObject(tag);
        go.tag = tag;
        return go.AddComponent<T>();
    }

    static void Call(object o, string method, object arg)
    {
        // Invokes a Unity message such as OnTriggerEnter by name, public or not, so contacts can
        // be staged without running physics.
        o.GetType().GetMethod(method, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public).Invoke(o, new[] { arg });
    }

    [Fact]
    public void SeatsRobotIsLocalWithCamerasThePeersIsRemoteAndTheLocalOneIsRefereed()
    {
        Assert.True(m_local.networkId.bLocalPlayer && !m_remote.networkId.bLocalPlayer);
        // The spawn rotation has Y and W both equal to sqrt(0.5), a 90 degree turn about the
        // vertical axis, so the remote faces 90.
        Assert.Equal(90f, m_remote.transform.eulerAngles.y, 3);
        // This is set before the link so that the clearing at progress 5 shows.
        m_local.robotData.BulletNum = 7;
        RefereeLink();
        Assert.Equal("TankRed", m_local.transform.Find("Body").GetComponent<MeshRenderer>().material.name);
        Assert.Equal("TankBlue", m_remote.transform.Find("Body").GetComponent<MeshRenderer>().material.name);
        Camera[] cameras = m_local.GetComponentsInChildren<Camera>();
        // The local robot has two cameras under FPSCamPoint, and only the first is enabled.
        Assert.True(cameras.Length == 2 && cameras[0].enabled && !cameras[1].enabled);
        Assert.Same(cameras[0].transform.parent, m_local.transform.Find("FPSCamPoint"));
        Assert.Empty(m_remote.GetComponentsInChildren<Camera>());

        // Logged in as robot 3 (the referee answered on the robot's port); power from the referee's
        // hp; ammunition cleared on the frame the game reached progress 5, only then.
        Assert.Contains(m_toReferee, e => e.protoid == ProtoDef.RobotLoginReq && e.robot_id == 3);
        Assert.True(m_local.bHeartBeat && m_local.bShooterPowerOn);
        Assert.Equal(0, m_local.robotData.BulletNum);
        // Resetting to 7 shows that ammunition is not cleared again on later frames.
        m_local.robotData.BulletNum = 7;
        // Heartbeats from the ack on, at 10 Hz: 3 or 4 more in 6 frames of 0.0625 s, by the timer's leftover.
        for (int i = 0; i < 40 && !Game.PumpUntil(() => ToReferee(ProtoDef.RobotStatusReq).Length > 0, 50); i++)
        {
            // Runs up to 40 frames, each followed by a wait of up to 50 ms, until a first status
            // report shows that heartbeats have begun.
            Game.Frame(0.0625f);
        }
        // Only the reports from the next six frames count.
        m_toReferee.Clear();
        for (int i = 0; i < 6; i++)
        {
            Game.Frame(0.0625f);
        }
        // Reports reach the queue on the gate loop, so the test waits before counting.
        Thread.Sleep(200);
        Assert.InRange(ToReferee(ProtoDef.RobotStatusReq).Length, 3, 4);
        Assert.Equal(7, m_local.robotData.BulletNum);
        m_local.robotData.downRobotData.curhp = 0;
        Game.Frame(0.0625f);
        // With hp at 0, the next frame turns shooter power off.
        Assert.False(m_local.bShooterPowerOn);
    }

    [Fact]
    public void ShotGoesThroughTheSimulatorServerAndComesBackAsABullet()
    {
        RefereeLink();
        m_local.robotData.BulletNum = 2;
        Input.SetKey(KeyCode.Mouse0, true);
        Game.Frame(0.05f);
        // Nothing is fired here: the shot goes to the server, which sends it to every client.
        Assert.Equal(2, m_local.robotData.BulletNum);
        // The server relays the shot's RPC to the peer too, carrying the local robot's user id and
        // network id.
        SimulatorRpc rpc = Receive<SimulatorRpc>(ProtoDef.SimulatorRpc, r => true);
        Assert.True(rpc.UserId == 103 && rpc.NetWorkId == m_local.networkId.networkIdentity && rpc.FuncName == "OnRPCShoot");
        FireParamPack fire = FireParamPack.FireParamPackInit(new UnityEngine.Vector3(0, 0.5f, 1), UnityEngine.Vector3.forward, 20);
        // The RPC parameters are the marshalled FireParamPack: position (0, 0.5, 1), the forward
        // direction and speed 20.
        Assert.Equal(ProtoManager.StructToBytes(fire), rpc.Paras.ToByteArray());

        // Handling the relayed RPC records the shot and spawns bullet103.
        RecordBulletShootEvent record = Game.Next<RecordBulletShootEvent>(EventDef.Record_BulletShoot);
        Assert.True(record.bulletID == 103 && record.pos.y == 0.5f && record.velocity.z == 20);
        GameObject shot = GameObject.Find("bullet103");
        Assert.Equal(new UnityEngine.Vector3(0, 0.5f, 1), shot.transform.position);
        Assert.Equal(new UnityEngine.Vector3(0, 0, 20), shot.GetComponent<Rigidbody>().velocity);
        Assert.Equal(103, shot.GetComponent<ProjectilePhysic>().ownerID);
        // Ammunition drops from 2 to 1 only once the bullet has come back.
        Assert.Equal(1, m_local.robotData.BulletNum);
        weapon_fire_event_t report = new weapon_fire_event_t { angle = 0.5f, shooterID = 1, speed = 20, bullet_type = 1, frequency = 1 };
        Assert.True(Game.PumpUntil(() => ToReferee(ProtoDef.WeaponFireReq).Length == 1));
        // The fire report reaches the referee as a weapon_fire_event_t with exactly these fields.
        Assert.Equal(ProtoManager.StructToBytes(report), ToReferee(ProtoDef.WeaponFireReq)[0]);
    }

    [Fact]
    public void HpAndSwingGoOutInSyncAndTheRemoteCopyTakesThePeers()
    {
        RefereeLink();
        Transform tank = m_local.transform.Find("BottomTank");
        for (int i = 0; i < 3; i++)
        {
            Game.Frame(0.0625f);
        }
        Image bar = m_local.transform.Find("HpBar").GetComponent<Image>();
        // After three frames the bar shows 50/200 = 0.25 in the red tint, and the chassis has
        // swung.
        Assert.Equal(0.25f, bar.fillAmount);
        Assert.Equal((Color)new Color32(254, 69, 69, 255), bar.color);
        Assert.NotEqual(0f, tank.eulerAngles.y);
        RobotNetData sent = new RobotNetData();
        // Reads sync messages until one for the local robot carries hp 50 of 200 and exactly
        // BottomTank's current rotation; sent is refilled from each candidate.
        Receive<SyncProto>(ProtoDef.SyncProto, s =>
        {
            sent.Deserialize(s.JsonContent);
            return s.NetWorkId == m_local.networkId.networkIdentity && sent.curhp == 50 && sent.maxhp == 200
                && new UnityEngine.Quaternion(sent.brx, sent.bry, sent.brz, sent.brw) == tank.rotation;
        });

        UnityEngine.Quaternion swing = UnityEngine.Quaternion.Euler(0, 30, 0);
        RobotNetData peer = new RobotNetData { curhp = 150, maxhp = 200, brx = swing.x, bry = swing.y, brz = swing.z, brw = swing.w };
        // The peer syncs its copy with hp 150 of 200 and a 30 degree chassis swing, routed as a
        // client variable.
        Send(ProtoDef.SyncProto, new SyncProto { UserId = 113, NetWorkId = m_remote.networkId.networkIdentity, RouteType = RouteType.ClientVar, JsonContent = peer.GetDataBunlde() });
        Assert.True(Game.PumpUntil(() => m_remote.GetComponent<RobotSync>().robotNetData.curhp == 150));
        Game.Frame(0.0625f);
        Image remoteBar = m_remote.transform.Find("HpBar").GetComponent<Image>();
        // 150/200 = 0.75 in the blue tint, and the copy's BottomTank takes the peer's swing
        // exactly.
        Assert.Equal(0.75f, remoteBar.fillAmount);
        Assert.Equal((Color)new Color32(21, 142, 250, 255), remoteBar.color);
        Assert.True(swing == m_remote.transform.Find("BottomTank").rotation);
    }

    [Fact]
    public void HitRfidAndPickupReportOnlyFromTheLocalRobot()
    {
        RefereeLink();
        // Only the reports from this test count.
        m_toReferee.Clear();
        foreach (RefereeSystem robot in new[] { m_remote, m_local })
        {
            // A bullet enters the same armor on both robots; only the local one reports, which
            // gives a single OnHit payload.
            Call(robot.transform.Find("Armor2").GetComponent<RobotStrike>(), "OnTriggerEnter", Tagged<BoxCollider>("Bullet"));
        }

        // One report per 0.2 s in the zone: after 0.25 s and 0.4375 s of 0.5 s.
        RFIDDevice card = Tagged<RFIDDevice>("RFID");
        // The distinct values 1 to 4 show each field reaching the RfidReq payload.
        card.CardType = 1;
        card.CardId = 2;
        card.effect = 3;
        card.data0 = 4;
        Collider zone = card.gameObject.AddComponent<BoxCollider>();
        ChassisCollision[] chassis = new[] { m_remote, m_local }.Select(r => r.transform.Find("Chassis").GetComponent<ChassisCollision>()).ToArray();
        for (int i = 0; i < 8; i++)
        {
            Game.Frame(0.0625f);
            // Both chassis stay in the zone every frame, and eight frames make 0.5 s.
            Call(chassis[0], "OnTriggerStay", zone);
            Call(chassis[1], "OnTriggerStay", zone);
        }

        // Pick-ups through the chassis trigger and the magazine's contact.
        Collider[] copies = Enumerable.Range(0, 3).Select(i => (Collider)Tagged<BoxCollider>("BulletCopy")).ToArray();
        Call(chassis[0], "OnTriggerEnter", copies[0]);
        Call(chassis[1], "OnTriggerEnter", copies[1]);
        // The remote chassis, the local chassis and the local magazine each touch one copy.
        Call(m_local.transform.Find("Magazine").GetComponent<RobotMagazine>(), "OnCollisionEnter", new Collision(copies[2]));
        Game.Frame(0.0625f);
        // Waits for the gate-loop reports before checking.
        Thread.Sleep(200);
        Assert.Equal(new[] { new byte[] { 2, 1 } }, ToReferee(ProtoDef.OnHitReq));
        Assert.Equal(2, ToReferee(ProtoDef.RfidReq).Length);
        Assert.All(ToReferee(ProtoDef.RfidReq), p => Assert.Equal(new byte[] { 1, 1, 2, 3, 4, 0, 0, 0, 0 }, p));
        // The remote ignores its pickup and keeps 0 ammunition and its copy; the local robot takes
        // two, and both of its copies are destroyed.
        Assert.Equal(0, m_remote.robotData.BulletNum);
        Assert.Equal(2, m_local.robotData.BulletNum);
        Assert.True(copies[0].gameObject != null);
        Assert.True(copies[1].gameObject == null && copies[2].gameObject == null);
        // The on-screen label shows the local robot's ammunition count, 2.
        Assert.Equal(new[] { "玩家子弹数量为: 2" }, GUI.labels);
    }

    [Fact]
    public void DroneFlight()
    {
        Instantiate(common.RobotType.AERIAL);
        // The peer spawns a drone, and the test waits until it exists.
        Assert.True(Game.PumpUntil(() => GameObject.FindObjectOfType<AerialPhysic>() != null));
        AerialPhysic physic = GameObject.FindObjectOfType<AerialPhysic>();
        GameObject drone = physic.gameObject;
        physic.RisingSpeed = 0.5f;
        drone.transform.rotation = UnityEngine.Quaternion.Euler(10, 90, 5);

        // Hovering climbs to 3, levelled, with gravity off.
        physic.SwitchHover(true);
        // Seven 0.02 s frames of hovering follow.
        for (int i = 0; i < 7; i++)
        {
            Game.Frame(0.02f);
        }
        AerialAnimation animation = drone.GetComponent<AerialAnimation>();
        Assert.Equal(3f, drone.transform.position.y, 4);
        // Pitch and roll are levelled while yaw stays at 90, and gravity is off.
        Assert.Equal(new UnityEngine.Vector3(0, 90, 0), drone.transform.eulerAngles);
        Assert.False(drone.GetComponent<Rigidbody>().useGravity);
        Assert.Equal(1f, animation.AnimationHeight);
        Assert.NotNull(drone.GetComponent<AerialSync>().networkId);

        // Forward and left in its own frame; facing world x, that is +x and +z.
        physic.Move(1, -1, 0, 0);
        // Move shifts the drone at once, without a frame: 0.1 along x and 0.1 along z.
        Assert.Equal(0.1f, drone.transform.position.x, 4);
        Assert.Equal(0.1f, drone.transform.position.z, 4);
        Assert.True(animation.AnimationVx == 1 && animation.AnimationVz == 0);
        physic.Move(0, 0, 0, 1);
        Game.Frame(0.02f);
        // One frame with the fourth input set turns the gimbal's AngleMeter total to 1.2.
        Assert.Equal(1.2f, drone.transform.Find("Gimbal").GetComponent<AngleMeter>().totalAngle, 3);

        physic.SwitchHover(false);
        Game.Frame(0.02f);
        Assert.True(drone.GetComponent<Rigidbody>().useGravity);
        // Turning hover off brings gravity back and lowers the animation height to 0.9.
        Assert.Equal(0.9f, animation.AnimationHeight, 4);
    }

    [Fact]
    public void ChassisDrive()
    {
        VehicleController vehicle = m_remote.GetComponent<VehicleController>();
        WheelCollider[] wheels = m_remote.GetComponentsInChildren<WheelCollider>();
        Game.Frame(0.5f);

        // A quarter of the torque less traction control on each wheel, more when accelerating.
        vehicle.Move(0, 1, 0, 0);
        // Full throttle gives 10 torque per wheel; accelerating raises it by half, to 15.
        Assert.All(wheels, w => Assert.Equal(10f, w.motorTorque));
        vehicle.Accelerate(true);
        vehicle.Move(0, 1, 0, 0);
        Assert.All(wheels, w => Assert.Equal(15f, w.motorTorque));
        vehicle.Move(0, 0, 0, 1);
        // Brake input sets every wheel's brake torque to float.MaxValue.
        Assert.All(wheels, w => Assert.Equal(float.MaxValue, w.brakeTorque));

        // Steering strafes to the chassis' right, at half speed half way through the ramp.
        vehicle.Move(1, 0, 0, 0);
        // After the quarter turn the remote faces +x, so its right is -z. It strafes 0.5 along -z
        // with x unchanged, and CurrentSpeed stays 0.
        Assert.Equal(-0.5f, m_remote.transform.position.z, 4);
        Assert.Equal(0f, m_remote.transform.position.x, 4);
        Assert.Equal(0f, vehicle.CurrentSpeed);
        vehicle.ChassisFollow(30);
        // ChassisFollow(30) sets the chassis yaw from 90 to 30 degrees.
        Assert.Equal(30f, m_remote.transform.eulerAngles.y, 3);
    }
}
