using System.Reflection;
using common;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// What a simulator scene (isRMClient false) adds: the prefab of each robot type the seats use,
/// under its object type on the simulator server (common.RobotType), the two cameras of the local
/// robot and the bullet.
/// </summary>
public static partial class Scene
{
    static void BuildSimulator()
    {
        if (ClientDataManager.Instance.isRMClient)
        {
            return;
        }
        PrefabManager.prefabFPSCamera = Prefab<Camera>("FPSCamera");
        PrefabManager.prefabTPSCamera = Prefab<Camera>("TPSCamera");
        GameObject bullet = Prefab<ProjectilePhysic>("prefabBulletGen1");
        bullet.tag = "Bullet";
        bullet.AddComponent<Rigidbody>();
        bullet.AddComponent<BoxCollider>();
        Resources.Register("prefabBulletGen1", bullet);
        Material red = new Material((Shader)null) { name = "TankRed" };
        Material blue = new Material((Shader)null) { name = "TankBlue" };
        foreach (RobotType type in new[] { RobotType.HERO, RobotType.ENGINEER, RobotType.STANDARD, RobotType.AERIAL })
        {
            PrefabManager.prefabNetObjects[(int)type] = Robot(type, red, blue);
        }
    }

    /// <summary>
    /// A robot: identity, referee link, HP bar, team colour, camera points, shooter, four armour
    /// plates, chassis trigger and magazine; on the ground also a waddling bottom tank and a four-wheel
    /// chassis; the aerial robot flies with a gimbal and head. Its sync component comes last, so it
    /// sends what the others wrote in the same frame.
    /// </summary>
    static GameObject Robot(RobotType type, Material red, Material blue)
    {
        GameObject robot = Prefab(type.ToString());
        NetworkIdentity identity = robot.AddComponent<NetworkIdentity>();
        RefereeSystem referee = robot.AddComponent<RefereeSystem>();
        referee.networkId = identity;
        Rigidbody body = robot.AddComponent<Rigidbody>();
        RobotHp hp = robot.AddComponent<RobotHp>();
        Set(hp, "refereeRobot", referee);
        Set(hp, "hpSlider", Child(robot, "HpBar").AddComponent<Image>());
        RobotColorController colour = robot.AddComponent<RobotColorController>();
        Set(colour, "networkID", identity);
        Set(colour, "tankRed", red);
        Set(colour, "tankBlue", blue);
        colour.renderList.Add(Child(robot, "Body").AddComponent<MeshRenderer>());
        RobotCamera cameras = robot.AddComponent<RobotCamera>();
        Set(cameras, "FPSCamPoint", Child(robot, "FPSCamPoint").transform);
        Set(cameras, "TPSCamPoint", Child(robot, "TPSCamPoint").transform);
        RobotShooter shooter = robot.AddComponent<RobotShooter>();
        Transform firePoint = Child(robot, "FirePoint").transform;
        firePoint.localPosition = new Vector3(0, 0.5f, 1);
        Set(shooter, "FirePoint", firePoint);
        Set(shooter, "shootedId", 1);
        for (int i = 0; i < 4; i++)
        {
            GameObject armour = Child(robot, "Armor" + i);
            armour.AddComponent<BoxCollider>();
            RobotStrike strike = armour.AddComponent<RobotStrike>();
            Set(strike, "refereeSysm", referee);
            Set(strike, "StrikeID", i);
        }
        GameObject chassis = Child(robot, "Chassis");
        chassis.AddComponent<BoxCollider>();
        chassis.AddComponent<ChassisCollision>().parent = referee;
        GameObject magazine = Child(robot, "Magazine");
        magazine.AddComponent<BoxCollider>();
        magazine.AddComponent<RobotMagazine>().parent = referee;
        if (type == RobotType.AERIAL)
        {
            robot.AddComponent<AerialAnimation>();
            GameObject gimbal = Child(robot, "Gimbal");
            gimbal.AddComponent<AngleMeter>();
            Child(gimbal, "Head");
            AerialPhysic physic = robot.AddComponent<AerialPhysic>();
            AnimationCurve curve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
            Set(physic, "mThrottleCurve", curve);
            Set(physic, "mRollCurve", curve);
            robot.AddComponent<AerialSync>();
            return robot;
        }
        robot.AddComponent<RobotCatStep>().BottomTank = Child(robot, "BottomTank");
        VehicleController vehicle = robot.AddComponent<VehicleController>();
        WheelCollider[] wheels = new WheelCollider[4];
        for (int i = 0; i < 4; i++)
        {
            wheels[i] = Child(robot, "Wheel" + i).AddComponent<WheelCollider>();
        }
        Set(vehicle, "m_WheelColliders", wheels);
        Set(vehicle, "m_Rigidbody", body);
        Set(vehicle, "chassisTransform", robot.transform);
        Set(vehicle, "m_TractionControl", 0.2f);
        robot.AddComponent<RobotSync>();
        return robot;
    }

    /// <summary>A serialized field, public or not, as the scene file gives it.</summary>
    static void Set(Component c, string field, object value)
    {
        c.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(c, value);
    }
}
