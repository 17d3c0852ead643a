/*
 * Fires bullets for a robot. On the local player, each left-click packs the fire point, direction
 * and speed and sends them as the OnRPCShoot RPC, provided the shooter has power, bullets remain
 * and GameManager allows input. OnRPCShoot spawns the bullet with that velocity, records the shot,
 * and reports it to the referee along with a per-second shot count. On the local player it also
 * spends one bullet.
 */
using UnityEngine;

/// <summary>
/// This shooter should Accept Orders,
/// and Handles Shoot Control.
/// </summary>
[RequireComponent(typeof(RefereeSystem))]
public class RobotShooter : MonoBehaviour {

    /// <summary>
    /// Male sure the bullet spawn out of range before go colliding detection. otherwise, hurt itself
    /// </summary>
    [SerializeField]
    Transform FirePoint;

    [SerializeField]
    int shootedId;

    /// <summary>
    /// Speed in units per second along FirePoint.forward, which is a unit vector, so bullets leave
    /// at 20.
    /// </summary>
    private const int ShootSpeed = 20;
    private const string bulletInstPrefabResName = "prefabBulletGen1";

    RefereeSystem refereeSystem;
    NetworkIdentity networkId;

    void Start () {
		refereeSystem = this.GetComponent<RefereeSystem>();
        networkId = this.GetComponent<NetworkIdentity>();
        shootFrequency = 0;
	}


    /// <summary>
    /// Counts shots in the current window. The window opens at the first shot, and Update clears
    /// the count once more than a second has passed, so shots at 0.0, 0.4 and 0.9 s report 1, 2 and
    /// 3.
    /// </summary>
    public int shootFrequency;
    float frequencyTimer = 0;
    
    

    void Update () {
        frequencyTimer += Time.deltaTime;
        if(frequencyTimer > 1.0f)
        {
            frequencyTimer -= 1.0f;
            shootFrequency = 0;
        }


        if (networkId != null && networkId.bLocalPlayer && refereeSystem != null && refereeSystem.bPowerOn &&refereeSystem.bShooterPowerOn)
        {
            // With no bullets the click is ignored, but the frequency window above still runs.
            if (refereeSystem.robotData.BulletNum <= 0)
            {
                return;
            }

            if (!GameManager.Instance.bReadUserInput)
                return;
            if (Input.GetMouseButtonDown(0))
            {
                Vector3 _firePos = FirePoint.position;
                Vector3 _dir = FirePoint.forward;

                FireParamPack _packdata = FireParamPack.FireParamPackInit(_firePos, _dir, ShootSpeed);

                byte[] data = ProtoManager.StructToBytes(_packdata);

                // BulletNum is not reduced here; OnRPCShoot does that when it runs on the local
                // player.
                SimulatorNetworkManager.Instance.SendRPC(networkId.networkIdentity, "OnRPCShoot", data);  //替代shooter target 可以用RPC发送数据
                Debug.LogFormat("RPC Shoot {0}", ShootSpeed);
            }
        }
    }

    /// <summary>
    /// Only local Users invokes, to Handle Rpc Resource.
    /// </summary>
    /// <param name="paras"></param>
    [RMRpc]
    public void OnRPCShoot(byte[] paras)
    {
        FireParamPack _pack = (FireParamPack)ProtoManager.BytesToStruct(paras, 0, typeof(FireParamPack));

        
        Vector3 _firePos = new Vector3(_pack.x,_pack.y,_pack.z);
        Vector3 _dir = new Vector3(_pack.dirx, _pack.diry, _pack.dirz);
        GameObject _realbulletObj = (GameObject)Resources.Load(bulletInstPrefabResName);
        GameObject _obj = GameObject.Instantiate(_realbulletObj, _firePos, Quaternion.identity);
        _obj.GetComponent<ProjectilePhysic>().ownerID = networkId.userid;
        Vector3 _velocity = _dir * _pack.speed;
        _obj.GetComponent<Rigidbody>().velocity = _velocity;
        _obj.name = "bullet" + networkId.userid;

        RecordBulletShootEvent _ev = new RecordBulletShootEvent();
        _ev.bulletID = networkId.userid;
        _ev.pos = new JsonData.Json3DPoint(_firePos.x, _firePos.y, _firePos.z);
        _ev.rot = new JsonData.Json4DPoint(0, 0, 0, 0);
        _ev.velocity = new JsonData.Json3DPoint(_velocity.x, _velocity.y, _velocity.z);
        ThreadPool.MainLoop.PostEvent(_ev);

        // Only the copy owned by this simulator's user sends the fire notice, and
        // SendWeaponFireNotify also requires the local player.
        if (this.networkId.userid == LoginManager.Instance.SimulatorNetworkUserID)
        {
            if (shootFrequency == 0)
            {
                frequencyTimer = 0;
            }
            shootFrequency++;
            this.refereeSystem.SendWeaponFireNotify(_pack.y, (byte)this.shootedId, _pack.speed, 1, shootFrequency); 
        }
   

        if (this.networkId.bLocalPlayer)
        {
            refereeSystem.robotData.BulletNum -= 1;
        }
    }
}
