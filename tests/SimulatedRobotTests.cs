using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using Google.Protobuf;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The simulated robot's components on robot objects, with the referee on UDP 62101 and the
/// simulator server on a loopback TCP listener.
/// </summary>
public class SimulatedRobotTests
{
    const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
    static readonly int Head = ProtoManager.GetV3HeaderLen();

    public SimulatedRobotTests()
    {
        Game.Start();
        EngineLoop.Reset();
    }

    static void Set(object o, string field, object value)
    {
        o.GetType().GetField(field, Members).SetValue(o, value);
    }

    /// <summary>Calls a message method as the engine would.</summary>
    static void Call(object o, string method, object arg)
    {
        o.GetType().GetMethod(method, Members).Invoke(o, new[] { arg });
    }

    static GameObject Robot(int userid, bool local)
    {
        GameObject go = new GameObject("robot" + userid);
        NetworkIdentity id = go.AddComponent<NetworkIdentity>();
        id.userid = userid;
        id.bLocalPlayer = local;
        id.networkIdentity = userid;
        go.AddComponent<RefereeSystem>();
        return go;
    }

    static Transform Child(Transform parent, string name)
    {
        Transform t = new GameObject(name).transform;
        t.SetParent(parent);
        return t;
    }

    static T Tagged<T>(string tag) where T : Component
    {
        GameObject go = new GameObject(tag);
        go.tag = tag;
        return go.AddComponent<T>();
    }

    static UdpClient Referee()
    {
        UdpClient referee = new UdpClient(new IPEndPoint(IPAddress.Loopback, 62101));
        referee.Client.ReceiveTimeout = 5000;
        return referee;
    }

    /// <summary>The next frame of that id at the referee; from is the port it came from.</summary>
    static byte[] Next(UdpClient referee, int protoid, out int from)
    {
        while (true)
        {
            IPEndPoint ep = null;
            byte[] frame = referee.Receive(ref ep);
            from = ep.Port;
            if (BitConverter.ToUInt16(frame, Head - 3) == protoid)
            {
                return frame;
            }
        }
    }

    static byte[] Payload(byte[] frame)
    {
        return frame.Skip(Head).Take(frame.Length - Head - 2).ToArray();
    }

    /// <summary>No more frame of that id reaches the referee.</summary>
    static void AssertNoMore(UdpClient referee, int protoid)
    {
        Thread.Sleep(200);
        while (referee.Available > 0)
        {
            IPEndPoint ep = null;
            Assert.NotEqual(protoid, BitConverter.ToUInt16(referee.Receive(ref ep), Head - 3));
        }
    }

    /// <summary>The referee sends to the robot gate, for robot 3.</summary>
    static void Send(UdpClient referee, int port, int protoid, object proto)
    {
        byte[] frame = RMRobotGateThread.Encode(new SendRefereeRobotProtoEvent(protoid) { proto = proto, robot_id = 3 });
        referee.Send(frame, frame.Length, "127.0.0.1", port);
    }

    [Fact]
    public void RefereeLink()
    {
        using UdpClient referee = Referee();
        LoginManager.Instance.RobotUdpPort = 60003;
        try
        {
            RefereeSystem robot = Robot(103, true).GetComponent<RefereeSystem>();
            Game.Frame(0.0625f);
            // Start and the first Update each log in, from the robot's own port.
            for (int i = 0; i < 2; i++)
            {
                byte[] login = Next(referee, ProtoDef.RobotLoginReq, out int from);
                Assert.Equal(60003, from);
                Assert.Equal(3, login[6]);
                RobotLoginReq req = (RobotLoginReq)ProtoManager.BytesToStruct(login, Head, typeof(RobotLoginReq));
                Assert.Equal(0x31415926u, req.robotIdentifier);
                Assert.Equal(0x31410000u + 60003, req.robot_version);
            }

            Send(referee, 60003, ProtoDef.RobotLoginAck, new RobotLoginAck());
            Assert.True(Game.PumpUntil(() => robot.bConnected && robot.bHeartBeat));
            Assert.Equal(0f, robot.m_wifiOfflineTime);
            // 10 Hz from the first frame: 5 heartbeats in 7 frames of 0.0625 s.
            for (int i = 0; i < 7; i++)
            {
                Game.Frame(0.0625f);
            }
            for (int i = 0; i < 5; i++)
            {
                Assert.Equal(66, Payload(Next(referee, ProtoDef.RobotStatusReq, out _)).Length);
            }
            AssertNoMore(referee, ProtoDef.RobotStatusReq);
            // No hp yet: no power; then the referee's hp turns it on.
            Assert.False(robot.bShooterPowerOn);
            Send(referee, 60003, ProtoDef.RobotDataSyncAck, new robots_data_sync { data = new robot_data_sync { curhp = 50, maxhp = 200 } });
            Assert.True(Game.PumpUntil(() => robot.robotData.downRobotData.maxhp == 200));
            Game.Frame(0.0625f);
            Assert.True(robot.bPowerOn && robot.bShooterPowerOn);

            // Ammunition is cleared on the frame the game reaches progress 5, only then.
            robot.robotData.BulletNum = 7;
            Send(referee, 60003, ProtoDef.TimeCountAck, new tTimeCounterLinkData { gameProgress = 5 });
            Assert.True(Game.PumpUntil(() => RefereeSystemManager.Instance.GameProgress == 5));
            Game.Frame(0.0625f);
            Assert.Equal(0, robot.robotData.BulletNum);
            robot.robotData.BulletNum = 7;
            Game.Frame(0.0625f);
            Assert.Equal(7, robot.robotData.BulletNum);
        }
        finally
        {
            EngineLoop.Reset();
            RefereeSystemManager.Instance.GameProgress = 0;
            LoginManager.Instance.RobotUdpPort = 60000;
            ThreadPool.RMRobotGateLoop.PostEvent(new SetListenPortEvent { port = 60000 });
        }
    }

    [Fact]
    public void HitRfidAndPickupReportOnlyFromTheLocalRobot()
    {
        using UdpClient referee = Referee();
        GameObject remote = Robot(113, false), local = Robot(103, true);
        Game.Frame(0.0625f);

        foreach (GameObject go in new[] { remote, local })
        {
            RobotStrike strike = go.AddComponent<RobotStrike>();
            Set(strike, "refereeSysm", go.GetComponent<RefereeSystem>());
            Set(strike, "StrikeID", go == local ? 2 : 4);
            Call(strike, "OnTriggerEnter", Tagged<BoxCollider>("Bullet"));
        }
        byte[] hit = Next(referee, ProtoDef.OnHitReq, out _);
        Assert.Equal(3, hit[6]);
        Assert.Equal(new byte[] { 2, 1 }, Payload(hit));

        // One report per 0.2 s in the zone: after 0.25 s and 0.4375 s of 0.5 s.
        RFIDDevice card = Tagged<RFIDDevice>("RFID");
        card.CardType = 1;
        card.CardId = 2;
        card.effect = 3;
        card.data0 = 4;
        Collider zone = card.gameObject.AddComponent<BoxCollider>();
        ChassisCollision[] chassis = new[] { remote, local }.Select(go => go.AddComponent<ChassisCollision>()).ToArray();
        chassis[0].parent = remote.GetComponent<RefereeSystem>();
        chassis[1].parent = local.GetComponent<RefereeSystem>();
        for (int i = 0; i < 8; i++)
        {
            Game.Frame(0.0625f);
            Call(chassis[0], "OnTriggerStay", zone);
            Call(chassis[1], "OnTriggerStay", zone);
        }
        for (int i = 0; i < 2; i++)
        {
            Assert.Equal(new byte[] { 1, 1, 2, 3, 4, 0, 0, 0, 0 }, Payload(Next(referee, ProtoDef.RfidReq, out _)));
        }
        AssertNoMore(referee, ProtoDef.RfidReq);

        // Pick-ups through the chassis trigger and the magazine's contact.
        Collider[] copies = Enumerable.Range(0, 3).Select(i => (Collider)Tagged<BoxCollider>("BulletCopy")).ToArray();
        Call(chassis[0], "OnTriggerEnter", copies[0]);
        Call(chassis[1], "OnTriggerEnter", copies[1]);
        RobotMagazine magazine = local.AddComponent<RobotMagazine>();
        magazine.parent = local.GetComponent<RefereeSystem>();
        Call(magazine, "OnCollisionEnter", new Collision(copies[2]));
        Game.Frame(0.0625f);
        Assert.Equal(0, remote.GetComponent<RefereeSystem>().robotData.BulletNum);
        Assert.Equal(2, local.GetComponent<RefereeSystem>().robotData.BulletNum);
        Assert.True(copies[0].gameObject != null);
        Assert.True(copies[1].gameObject == null && copies[2].gameObject == null);
        Assert.Equal(new[] { "玩家子弹数量为: 2" }, GUI.labels);
    }

    /// <summary>A frame the client sends to the simulator server: its id and message.</summary>
    static (int id, byte[] body) Read(NetworkStream stream)
    {
        byte[] len = new byte[2];
        stream.ReadExactly(len);
        byte[] rest = new byte[BitConverter.ToUInt16(len, 0)];
        stream.ReadExactly(rest);
        return (BitConverter.ToUInt16(rest, 0), rest.Skip(2).ToArray());
    }

    [Fact]
    public void ShotGoesThroughTheSimulatorAndComesBackAsABullet()
    {
        using UdpClient referee = Referee();
        TcpListener server = new TcpListener(IPAddress.Loopback, 0);
        server.Start();
        ThreadPool.SimulatorLoop.PostEvent(new StartConnectSimulatorServerEvent { ipAddress = "127.0.0.1", port = ((IPEndPoint)server.LocalEndpoint).Port });
        Assert.Equal(1, Game.Next<SimulatorServerConnectionResult>(CommandID.SimulatorServerConnectionResult).result);
        using TcpClient peer = server.AcceptTcpClient();
        NetworkStream stream = peer.GetStream();
        stream.ReadTimeout = 5000;
        try
        {
            GameObject bullet = EngineLoop.CreatePrefab("bullet");
            bullet.tag = "Bullet";
            bullet.AddComponent<ProjectilePhysic>();
            bullet.AddComponent<Rigidbody>();
            bullet.AddComponent<BoxCollider>();
            Resources.Register("prefabBulletGen1", bullet);
            GameObject prefab = EngineLoop.CreatePrefab("robot");
            prefab.AddComponent<NetworkIdentity>();
            prefab.AddComponent<RobotSync>();
            RobotShooter shooterPrefab = prefab.AddComponent<RobotShooter>();
            Transform firePoint = Child(prefab.transform, "FirePoint");
            firePoint.localPosition = new Vector3(0, 0.5f, 1);
            Set(shooterPrefab, "FirePoint", firePoint);
            Set(shooterPrefab, "shootedId", 1);
            PrefabManager.prefabNetObjects[1] = prefab;

            // The server creates this user's robot.
            LoginManager.Instance.SimulatorNetworkUserID = 103;
            SimulatorNetworkManager network = SimulatorNetworkManager.Instance;
            SimulatorClientProto.InstantiationAck ack = new SimulatorClientProto.InstantiationAck
            {
                UserId = 103, NetWorkId = 7, ObjectType = 1,
                Position = new SimulatorClientProto.Vector3 { X = 1 }, Rotation = new SimulatorClientProto.Quaternion { W = 1 },
            };
            stream.Write(Utility.SimulatorProtoPack(ack.ToByteArray(), (ushort)ProtoDef.InstantiationAck));
            Assert.True(Game.PumpUntil(() => GameObject.FindObjectOfType<RobotShooter>() != null));
            RobotShooter shooter = GameObject.FindObjectOfType<RobotShooter>();
            NetworkIdentity identity = shooter.GetComponent<NetworkIdentity>();
            Assert.True(identity.bLocalPlayer && identity.userid == 103 && identity.networkIdentity == 7);

            RefereeSystem robot = shooter.GetComponent<RefereeSystem>();
            robot.robotData.BulletNum = 2;
            Input.SetKey(KeyCode.Mouse0, true);
            Game.Frame(0.05f);
            // The robot's data goes out as it changes, and the shot as an RPC; nothing is fired yet.
            SimulatorClientProto.SyncProto sync = null;
            (int id, byte[] body) pack;
            while ((pack = Read(stream)).id != ProtoDef.SimulatorRpc)
            {
                sync = SimulatorClientProto.SyncProto.Parser.ParseFrom(pack.body);
            }
            Assert.True(sync.NetWorkId == 7 && sync.JsonContent.Contains("\"curhp\""));
            SimulatorClientProto.SimulatorRpc rpc = SimulatorClientProto.SimulatorRpc.Parser.ParseFrom(pack.body);
            Assert.True(rpc.UserId == 103 && rpc.NetWorkId == 7 && rpc.FuncName == "OnRPCShoot");
            FireParamPack fire = FireParamPack.FireParamPackInit(new Vector3(1, 0.5f, 1), Vector3.forward, 20);
            Assert.Equal(ProtoManager.StructToBytes(fire), rpc.Paras.ToByteArray());
            Assert.Equal(2, robot.robotData.BulletNum);

            // The server sends it back to every client.
            stream.Write(Utility.SimulatorProtoPack(pack.body, (ushort)ProtoDef.SimulatorRpc));
            RecordBulletShootEvent record = Game.Next<RecordBulletShootEvent>(EventDef.Record_BulletShoot);
            Assert.True(record.bulletID == 103 && record.pos.y == 0.5f && record.velocity.z == 20);
            GameObject shot = GameObject.Find("bullet103");
            Assert.Equal(new Vector3(1, 0.5f, 1), shot.transform.position);
            Assert.Equal(new Vector3(0, 0, 20), shot.GetComponent<Rigidbody>().velocity);
            Assert.Equal(103, shot.GetComponent<ProjectilePhysic>().ownerID);
            Assert.Equal(1, robot.robotData.BulletNum);
            weapon_fire_event_t report = new weapon_fire_event_t { angle = 0.5f, shooterID = 1, speed = 20, bullet_type = 1, frequency = 1 };
            Assert.Equal(ProtoManager.StructToBytes(report), Payload(Next(referee, ProtoDef.WeaponFireReq, out _)));
        }
        finally
        {
            ThreadPool.SimulatorLoop.PostEvent(new DisconnectSimulatorServer());
            EngineLoop.Reset();
        }
        server.Stop();
    }

    /// <summary>A robot body with its HP bar, colours, bottom tank and, if local, its cameras.</summary>
    static GameObject Body(int userid, bool local, Material red, Material blue)
    {
        GameObject go = Robot(userid, local);
        go.AddComponent<RobotSync>();
        RobotHp hp = go.AddComponent<RobotHp>();
        Set(hp, "refereeRobot", go.GetComponent<RefereeSystem>());
        Set(hp, "hpSlider", new GameObject("hp").AddComponent<Image>());
        RobotColorController colour = go.AddComponent<RobotColorController>();
        Set(colour, "networkID", go.GetComponent<NetworkIdentity>());
        Set(colour, "tankRed", red);
        Set(colour, "tankBlue", blue);
        colour.renderList.Add(go.AddComponent<MeshRenderer>());
        RobotCatStep step = go.AddComponent<RobotCatStep>();
        step.BottomTank = Child(go.transform, "BottomTank").gameObject;
        step.T = 0.25f;
        if (local)
        {
            RobotCamera cameras = go.AddComponent<RobotCamera>();
            Set(cameras, "FPSCamPoint", Child(go.transform, "FPS"));
            Set(cameras, "TPSCamPoint", Child(go.transform, "TPS"));
        }
        return go;
    }

    [Fact]
    public void HpBarColoursCamerasSwingAndBadge()
    {
        Material red = new Material((Shader)null), blue = new Material((Shader)null);
        GameObject camera = EngineLoop.CreatePrefab("camera");
        camera.AddComponent<Camera>();
        PrefabManager.prefabFSPCamara = camera;
        PrefabManager.prefabTSPCamara = camera;
        GameObject local = Body(103, true, red, blue), remote = Body(113, false, red, blue);
        local.GetComponent<RefereeSystem>().robotData.downRobotData = new robot_data_sync { curhp = 50, maxhp = 200 };
        Transform tank = local.transform.Find("BottomTank");
        // The tank turns 45 degrees left in the first 0.25 s.
        Game.Frame(0.0625f);
        Game.Frame(0.0625f);
        Assert.Equal(360 - 22.5f, tank.eulerAngles.y, 3);
        Game.Frame(0.0625f);
        Game.Frame(0.0625f);
        Assert.Equal(360 - 45f, tank.eulerAngles.y, 3);

        Image bar = (Image)typeof(RobotHp).GetField("hpSlider", Members).GetValue(local.GetComponent<RobotHp>());
        Assert.Equal(0.25f, bar.fillAmount);
        Assert.Equal((Color)new Color32(254, 69, 69, 255), bar.color);
        RobotNetData data = local.GetComponent<RobotSync>().robotNetData;
        Assert.True(data.curhp == 50 && data.maxhp == 200);
        Assert.Equal(tank.rotation, new Quaternion(data.brx, data.bry, data.brz, data.brw));
        Assert.Same(red, local.GetComponent<MeshRenderer>().material);
        Assert.Same(blue, remote.GetComponent<MeshRenderer>().material);

        Camera fps = local.transform.Find("FPS").GetChild(0).GetComponent<Camera>();
        Camera tps = local.transform.Find("TPS").GetChild(0).GetComponent<Camera>();
        Assert.True(fps.enabled && !tps.enabled);
        local.GetComponent<RobotCamera>().SwitchCamera();
        Assert.True(!fps.enabled && tps.enabled);

        // The other client's copy shows what the local robot sent.
        SimulatorClientProto.SyncProto sync = new SimulatorClientProto.SyncProto { NetWorkId = 113, RouteType = RouteType.ClientVar, JsonContent = data.GetDataBunlde() };
        Quaternion sent = tank.rotation;
        SimulatorNetworkManager network = SimulatorNetworkManager.Instance;
        ThreadPool.MainLoop.PostEvent(new RecvProtoEvent(ProtoDef.SyncProto) { proto = sync });
        Game.Frame(0.0625f);
        Image remoteBar = (Image)typeof(RobotHp).GetField("hpSlider", Members).GetValue(remote.GetComponent<RobotHp>());
        Assert.Equal(0.25f, remoteBar.fillAmount);
        Assert.Equal((Color)new Color32(21, 142, 250, 255), remoteBar.color);
        Assert.Equal(sent, remote.transform.Find("BottomTank").rotation);

        RobotUIData saved = ClientDataManager.Instance.rdata;
        ClientDataManager.Instance.rdata = new RobotUIData { robotID = 3, level = 1, exp = 150, levelUpExp = 300 };
        try
        {
            Transform hud = new GameObject("hud").transform;
            RobotInfo info = Child(Child(hud, "panel"), "info").gameObject.AddComponent<RobotInfo>();
            info.levelText = info.gameObject.AddComponent<Text>();
            info.ExpSlider = new GameObject("exp").AddComponent<Image>();
            info.OutFrame = new GameObject("frame").AddComponent<Image>();
            info.LevelUp = EngineLoop.CreatePrefab("LevelUp");
            Game.Frame(0.0625f);
            Assert.True(info.levelText.text == "1" && info.levelText.enabled && info.OutFrame.enabled);
            Assert.Equal(0.5f, info.ExpSlider.fillAmount);
            Assert.Equal(1, hud.childCount);
            ClientDataManager.Instance.rdata.level = 2;
            Game.Frame(0.0625f);
            Assert.Equal(2, hud.childCount);
            ClientDataManager.Instance.rdata.level = 0;
            Game.Frame(0.0625f);
            Assert.False(info.levelText.enabled || info.ExpSlider.enabled || info.OutFrame.enabled);
        }
        finally
        {
            ClientDataManager.Instance.rdata = saved;
        }
    }

    [Fact]
    public void DroneFlight()
    {
        GameObject drone = new GameObject("drone");
        drone.AddComponent<NetworkIdentity>();
        Rigidbody body = drone.AddComponent<Rigidbody>();
        AerialAnimation animation = drone.AddComponent<AerialAnimation>();
        AerialSync sync = drone.AddComponent<AerialSync>();
        Transform gimbal = Child(drone.transform, "Gimbal");
        AngleMeter meter = gimbal.gameObject.AddComponent<AngleMeter>();
        Child(gimbal, "Head");
        AerialPhysic physic = drone.AddComponent<AerialPhysic>();
        // Input is scaled by the last key's value: 2 of 4 reads the curve at 0.5, which gives 1.
        AnimationCurve curve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(2, 4));
        Set(physic, "mThrottleCurve", curve);
        Set(physic, "mRollCurve", curve);
        physic.RisingSpeed = 0.5f;
        drone.transform.rotation = Quaternion.Euler(10, 90, 5);

        // Hovering climbs to 3, levelled, with gravity off.
        physic.SwitchHover(true);
        for (int i = 0; i < 7; i++)
        {
            Game.Frame(0.02f);
        }
        Assert.Equal(3f, drone.transform.position.y, 4);
        Assert.Equal(new Vector3(0, 90, 0), drone.transform.eulerAngles);
        Assert.False(body.useGravity);
        Assert.Equal(1f, animation.AnimationHeight);
        Assert.NotNull(sync.networkId);

        // Forward and left in its own frame; facing world x, that is +x and +z.
        physic.Move(2, -2, 0, 0);
        Assert.Equal(0.1f, drone.transform.position.x, 4);
        Assert.Equal(0.1f, drone.transform.position.z, 4);
        Assert.True(animation.AnimationVx == 1 && animation.AnimationVz == 0);
        physic.Move(0, 0, 0, 1);
        Game.Frame(0.02f);
        Assert.Equal(1.2f, meter.totalAngle, 3);

        physic.SwitchHover(false);
        Game.Frame(0.02f);
        Assert.True(body.useGravity);
        Assert.Equal(0.9f, animation.AnimationHeight, 4);
    }

    [Fact]
    public void ChassisDrive()
    {
        GameObject car = new GameObject("car");
        VehicleController vehicle = car.AddComponent<VehicleController>();
        WheelCollider[] wheels = Enumerable.Range(0, 4).Select(i => Child(car.transform, "wheel").gameObject.AddComponent<WheelCollider>()).ToArray();
        Set(vehicle, "m_WheelColliders", wheels);
        Set(vehicle, "m_Rigidbody", car.AddComponent<Rigidbody>());
        Set(vehicle, "chassisTransform", car.transform);
        Set(vehicle, "m_TractionControl", 0.2f);
        car.transform.rotation = Quaternion.Euler(0, 90, 0);
        Game.Frame(0.5f);

        // A quarter of the torque less traction control on each wheel, more when accelerating.
        vehicle.Move(0, 1, 0, 0);
        Assert.All(wheels, w => Assert.Equal(10f, w.motorTorque));
        vehicle.Accelerate(true);
        vehicle.Move(0, 1, 0, 0);
        Assert.All(wheels, w => Assert.Equal(15f, w.motorTorque));
        vehicle.Move(0, 0, 0, 1);
        Assert.All(wheels, w => Assert.Equal(float.MaxValue, w.brakeTorque));

        // Steering strafes to the chassis' right, at half speed half way through the ramp.
        vehicle.Move(1, 0, 0, 0);
        Assert.Equal(-0.5f, car.transform.position.z, 4);
        Assert.Equal(0f, car.transform.position.x, 4);
        vehicle.ChassisFollow(30);
        Assert.Equal(30f, car.transform.eulerAngles.y, 3);
    }
}
