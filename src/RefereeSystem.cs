/*
 * Keeps one robot's referee state and exchanges referee messages for it. Start derives robotId
 * from the network user id and registers the robot with RefereeSystemManager; on the local player
 * it also logs in unless bConnected is set. Update on the local player then sends a 10 Hz
 * heartbeat and recomputes power while bHeartBeat is set, repeats the login every 3 seconds, and
 * clears BulletNum on entering game progress 5. Collider scripts on the robot forward triggers
 * here, where they become RFID reports and bullet pickups; hit and fire notices arrive from
 * RobotStrike and RobotShooter.
 */
using UnityEngine;
using MessagePack;

/// <summary>
/// Referee System, taking all the Invasions and bulles caused by enemy and ourself.
/// must attach to RobotRoot GameObject
/// </summary>
[RequireComponent(typeof(NetworkIdentity))]
public class RefereeSystem : MonoBehaviour {

    public NetworkIdentity networkId;

    RefereeSystemManager rsRobotMgr;

    public int robotId;

    public int robotType ; // 0 代表红色，1 代表蓝色，2 代表电脑
    public RobotData robotData = new RobotData();

    /// <summary>
    /// Master power switch: each part property below is true only when both this and the part's own
    /// flag are true. PowerUpdate sets it from the current HP.
    /// </summary>
    public bool bPowerOn = true;

    public bool bHeartBeat;
    private bool m_bChassisPowerOn = true;
    private bool m_bGimbalPowerOn = true;
    private bool m_bShooterPowerOn = true;

    public bool bConnected;

    public bool bChassisPowerOn
    {
        get
        {
            return bPowerOn && m_bChassisPowerOn;
        }
    }

    public bool bGimbalPowerOn
    {
        get
        {
            return bPowerOn && m_bGimbalPowerOn;
        }
    }

    public bool bShooterPowerOn
    {
        get
        {
            return bPowerOn && m_bShooterPowerOn;
        }
    }


    void Start () {
        networkId = GetComponent<NetworkIdentity>();
        rsRobotMgr = RefereeSystemManager.Instance;
        robotId = UserIDConvertor.GetRobotIdBySimulatorID(networkId.userid);
        if (networkId.bLocalPlayer)
        {
            if (bConnected == false) 
            {
                rsRobotMgr.mRobot = this;
                this.Login(this.robotId, this.robotType);
            }
            
        }
        // Every robot, local or remote, claims the slot for its robotId. A second robot with the
        // same id replaces the first, and OnDestroy of either one empties the slot.
        rsRobotMgr.robots[robotId] = this;

    }

    /// <summary>
    /// Starts at the threshold, so the first Update with bHeartBeat set sends a heartbeat at once.
    /// </summary>
    private float m_heartBeatTime = 0.1f;
    /// <summary>
    /// Starts at 3, so the first Update of the local player repeats the login right away.
    /// </summary>
    public float m_wifiOfflineTime = 3.0f;

   
    void Update () {

        if(networkId.bLocalPlayer && this.bHeartBeat)
        {
            this.m_heartBeatTime += Time.deltaTime;
            if(this.m_heartBeatTime >= 0.1f)  // 10Hz
            {
                // Subtracting the period keeps the leftover time, so the average rate stays at 10
                // Hz. A 0.25 s frame leaves 0.15, and the next frame sends again.
                this.m_heartBeatTime = this.m_heartBeatTime - 0.1f;
                this.HeartTickUpload();
            }
            
            PowerUpdate();
        }

        if (networkId.bLocalPlayer)
        {
            // This re-login runs every 3 seconds whether or not bHeartBeat is set.
            this.m_wifiOfflineTime += Time.deltaTime;  
            if(this.m_wifiOfflineTime > 3)
            {
                this.m_wifiOfflineTime = this.m_wifiOfflineTime - 3;
                this.Login(this.robotId, this.robotType);
            }
        }


        // Acts only when the manager's GameProgress differs from the last value seen, so the reset
        // below happens once each time progress becomes 5.
        if (networkId.bLocalPlayer && this.curGameProgree != rsRobotMgr.GameProgress)
        {
            this.curGameProgree = rsRobotMgr.GameProgress;

            if (this.curGameProgree == 5)
            {
                this.robotData.BulletNum = 0;
            }
        }
        
	}

    private int curGameProgree;
  

    void OnDestroy()
    {
        rsRobotMgr.robots[this.robotId] = null;
    }

    //  心跳
    private void HeartTickUpload()
    {
        // The heartbeat carries an empty robot_status_t and goes out through the manager rather
        // than straight to the gate loop.
        SendRefereeRobotProtoEvent ev = new SendRefereeRobotProtoEvent(ProtoDef.RobotStatusReq);
        {
            pkg_robot_status_t proto = new pkg_robot_status_t();
            proto.status = new robot_status_t();
            ev.proto = proto;
        }
        rsRobotMgr.SendProto(ev);
    }



    public void Login(int robot_id, int robot_type )
    {
        SetListenPortEvent evt = new SetListenPortEvent();
        evt.port = LoginManager.Instance.RobotUdpPort;
        ThreadPool.RMRobotGateLoop.PostEvent(evt);  // 先切换端口再登录

        // Unlike the other requests, the login is posted straight to RMRobotGateLoop instead of
        // going through RefereeSystemManager.SendProto. It carries robot_id and robot_type on the
        // event.
        SendRefereeRobotProtoEvent ev = new SendRefereeRobotProtoEvent(ProtoDef.RobotLoginReq);
        {
            RobotLoginReq login_req = new RobotLoginReq();
            login_req.robotIdentifier = 826366246u;
            // robot_version varies with RobotUdpPort, so robots on different ports report
            // different values.
            login_req.robot_version = (uint)(826343424 + LoginManager.Instance.RobotUdpPort);
            ev.proto = login_req;
            ev.robot_type = robot_type;
            ev.robot_id = robot_id;
        }

        ThreadPool.RMRobotGateLoop.PostEvent(ev);
    }

    
    /// <summary>
    /// Notify this robot is being struck by an armor.
    /// Npt Imply that hurt detail.
    /// </summary>
    public void SendHitNotify(int _amorid)
    {
        // Remote copies of the robot return here, so only the local player's copy sends the
        // notice.
        if (!networkId.bLocalPlayer)
            return;
        SendRefereeRobotProtoEvent ev = new SendRefereeRobotProtoEvent(ProtoDef.OnHitReq);
        {
            on_hit_event_t on_hit = new on_hit_event_t();
            // The cast keeps the low 8 bits, so an armor id of 256 is sent as 0.
            on_hit.armorNumber = (byte)_amorid;
            on_hit.onHitType = 1;
            ev.proto = on_hit;
        }
        RefereeSystemManager.Instance.SendProto(ev);
        Debug.Log("Send Hit Notify");
    }
    /// <summary>
    ///  Notify this robot a weapon has been shooted.
    /// </summary>
    public void SendWeaponFireNotify(float _angle, byte _shooterid, float _speed, byte _bulletType, int _frequency) {
        if (!networkId.bLocalPlayer)
            return;
        SendRefereeRobotProtoEvent ev = new SendRefereeRobotProtoEvent(ProtoDef.WeaponFireReq);
        {
            weapon_fire_event_t weapon_fire = new weapon_fire_event_t();
            weapon_fire.angle = _angle;
            weapon_fire.shooterID = _shooterid;
            weapon_fire.speed = _speed;
            weapon_fire.bullet_type = _bulletType;
            weapon_fire.frequency = _frequency;
            ev.proto = weapon_fire;
        }

        RefereeSystemManager.Instance.SendProto(ev);
        Debug.Log("Send Weapon Fire");
    }

    public void PowerUpdate()
    {
        // HP above 0 turns power on and HP of 0 or below turns it off, so power comes back
        // whenever HP rises above 0 again.
        if (robotData.downRobotData.curhp > 0)
        {
            PowerContrl(true);
        }
        else
        {
            PowerContrl(false);
        }
    }

    public void PowerContrl(bool bOn)  
    {
        if (bPowerOn != bOn)  // Chassis power
        {
            bPowerOn = bOn;
        }
    }

    public void ChassisPowerControl(bool bOn)
    {
       
    }

    float m_rfidTime = 0.0f;

    /// <summary>
    /// RFID Detect to reason game happens
    /// </summary>
    /// <param name="other"></param>
    public void OnTriggerStay(Collider other)
    {
        // Public so that ChassisCollision can forward chassis triggers here; only RFID-tagged
        // colliders are handled.
        switch (other.tag)
        {
            case "RFID":
                OnRFIDTrigger(other);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// RFID trigger handling.
    /// </summary>
    /// <param name="other"></param>
    private void OnRFIDTrigger(Collider other)
    {
        if (!networkId.bLocalPlayer) return;
        if (other.tag != "RFID") return;

        // Inside a physics callback, Time.deltaTime is the fixed step, so with a 0.02 s step a
        // report goes out every tenth step of contact, five per second. The timer is shared by all
        // RFID colliders and keeps its remainder after the robot leaves one.
        m_rfidTime += Time.deltaTime;

        if(m_rfidTime >= 0.2f)
        {
            m_rfidTime -= 0.2f;

            RFIDDevice rfid = other.GetComponent<RFIDDevice>();
            byte type = rfid.CardType;
            byte cardid = rfid.CardId;
            byte effect = rfid.effect;
            byte data0 = rfid.data0;
            Debug.LogFormat("Step in RFID[type:{0},id:{1}, effect:{2}, data0:{3}]!", type, cardid,effect, data0);
            RobotRfidData data = new RobotRfidData();
            data.type = type;
            data.ifOffocoal = 1;
            data.CardId = cardid;
            data.effect = effect;
            // The data field is five bytes, and only the first comes from the card; the rest stay
            // zero.
            data.data = new byte[5];
            data.data[0] = data0;
            RefereeSystemManager.Instance.SendProto(ProtoDef.RfidReq, data);
        }
       
        
    }

    /// <summary>
    /// Hit Detection between objects of the robot, especially in bullet and partical of the robot.
    /// </summary>
    /// <param name="other"></param>
    public void OnComponetTriggerEnter(Collider other)
    {
        // Called by ChassisCollision and RobotMagazine; only BulletCopy-tagged colliders on the
        // local player count as pickups.
        if (!networkId.bLocalPlayer) return;
        switch (other.tag)
        {
            case "BulletCopy":
                OnMagazineTriggerEnter(other);
                break;
            default:
                break;
        }
    }

    private void OnMagazineTriggerEnter(Collider other)
    {
        if (networkId.bLocalPlayer)
        {
            this.robotData.BulletNum += 1;
            Debug.LogWarning("收到子弹碰撞: "+ this.robotData.BulletNum);
        }

        Destroy(other.gameObject);
    }

    void OnGUI()
    {
        if (networkId.bLocalPlayer)
        {

            GUIStyle myStyle = new GUIStyle()
            {
                border = new RectOffset(10, 10, 10, 10),
                fontSize = 40,
                fontStyle = FontStyle.BoldAndItalic
            };

            myStyle.normal.textColor = new Color(200.0f / 255, 180.0f / 255, 150.0f / 255);


            string bulletInfo = "玩家子弹数量为: " + robotData.BulletNum;

            GUI.Label(new Rect(100, 100, 300, 100), bulletInfo, myStyle);
        }
    }
}
