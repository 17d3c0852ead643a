/*
 * Defines the fixed binary layouts and enumerations shared by robot, field-device, team, timing
 * and client messages. It also defines small enums for UI tweening, JSON record kinds and a
 * protobuf bullet type, plus a virtual-robot interface. Most structs use sequential layout with
 * Pack = 1, so when marshalled their fields lie back to back with no padding and a struct's size
 * is the plain sum of its fields. Nested structs such as T_ROBOT inside T_HEADER, or gps_data_t
 * inside robot_status_t, are laid out inline at their position. Fixed-length arrays use
 * ByValArray, so their inline size comes from SizeConst rather than from the managed array. Only
 * the interface declares methods, and nothing here holds state.
 */
using System.Runtime.InteropServices;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Carries an opaque 256-byte block inline. A new instance has a null array, so a sender allocates
/// it before filling it.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct RobotMoudleLife
{
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
    public byte[] data;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct RobotResurgenceNotify
{
    public byte robotId;
}

/// <summary>
/// Marshal maps a bool that has no MarshalAs attribute to a four-byte Win32 BOOL, so each of the
/// seven bool fields takes four bytes in marshalled form. Pack = 1 removes padding but does not
/// shrink them, giving 8 + 7 × 4 = 36 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct RobotStatusNotify
{
    public int robotUserId;
    public bool connState;
    public bool joinState;
    public bool survivalState;
    public int deathSubState;
    public bool wifiWeak;
    public bool moduleOnline;
    public bool batteryLow;
    public bool idConflict;
}

/// <summary>
/// Count bytes such as rfidNum, bloodNum and strikeNum sit directly before their runs of bool flags
/// (two rfid, three blood, ten strike). Adding or removing a flag shifts the offset of every later
/// field, so the peer's layout must change with it.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct RobotSyncData
{
    public ushort userid;
    public ushort curhp;
    public float voltage;
    public float current;
    public byte rssi;
    public float curPower;
    public byte warningCredit;
    public float cachePower;
    public float curSmallSpeed;
    public float curSmallFreq;
    public float curSmallHeatEnergy;
    public float curSmallHeatEnergyCoolRate;
    public float curBigSpeed;
    public float curBigFreq;
    public float curBigHeatEnergy;
    public float curBigHeatEnergyCoolRate;
    public float curExp;
    public int byAttackTotal;
    public byte murderId;
    public int smallBulletsShootCnt;
    public int bigBulletsShootCnt;
    public bool power;
    public byte rfidNum;
    public bool rfid0;
    public bool rfid1;
    public byte bloodNum;
    public bool blood0;
    public bool blood1;
    public bool blood2;
    public byte shooterDetectNum;
    public bool shooterDetect0;
    public bool shooterDetect1;
    public bool shooterDetect2;
    public byte uwbNum;
    public bool uwb;
    public byte strikeNum;
    public bool strike0;
    public bool strike1;
    public bool strike2;
    public bool strike3;
    public bool strike4;
    public bool strike5;
    public bool strike6;
    public bool strike7;
    public bool strike8;
    public bool strike9;
    public byte cameraNum;
    public bool camera;
    public bool RebornRFID;
    public float x;
    public float y;
    public float z;
    public float compass;
    public float coustomData1;
    public float coustomData2;
    public float coustomData3;
    public byte mask;
    /// <summary>
    /// hp_change_detail_val carries no StructLayout attribute, but its eleven fields are all int,
    /// so it embeds here as 44 bytes with no padding.
    /// </summary>
    public hp_change_detail_val rtsDmgData;
    public BuffSlot buffSlot;
    public float remaindReviveTime;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct RobotUpgradeNotify
{
    public byte robotId;
    public byte curLevel;
}

/// <summary>
/// These are plain int constants rather than an enum, so they compare directly with int fields.
/// Being const, their values are copied into calling code at compile time, and changing one
/// requires rebuilding the callers.
/// </summary>
public static class RouteType
{
    public const int SyncVar = 1;
    public const int ClientVar = 2;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct SET_COUNTRY_CODE_ACK
{
    public byte result;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct SET_FREEQ_ID_ACK
{
    public byte result;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct SET_RC_PAIRING_ACK
{
    public byte result;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct ServerLogicState
{
    public bool m_idConflict;
    public bool m_connectionState;
}

/// <summary>
/// ServerLogicState is nested inline after the UI fields; with default bool marshalling, each bool
/// in both structs takes four bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct ServerUIState
{
    public int robotUsrid;
    public int uiRobotBkImgState;
    public bool uiTopbarState;
    public bool uiTriCricState;
    public bool uiBloodState;
    public bool uiBuffGridState;
    public bool uiSelfCheckLayerState;
    public int uiExceptionBoxState;
    public float uiExceptionTime;
    public ServerLogicState m_logicState;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct ShooterFreqLimit
{
    public float shooterFreqThreshold;
    public ushort shooterFreqMaxHurt;
    /// <summary>
    /// Twelve inline bytes make the whole struct 4 + 2 + 12 = 18 bytes; ShooterLimit below has the
    /// identical shape.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
    public byte[] shooterFreqHurtTab;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct ShooterLimit
{
    public float shooterSpdThreshold;
    public ushort shooterSpdMaxHurt;
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
    public byte[] shooterSpdHurtTab;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct SiteLight_Ack_Report
{
    public byte state;
}

public enum StreamMode
{
    Readable = 1,
    Writeable = 2,
}

/// <summary>
/// Fourteen bytes when packed: flag 1, length 2, seq_num 2, robot 2, receiver 2, sender 2, cmd_Id
/// 2, crc8 1. Here receiver comes before sender.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct T_HEADER
{
    public byte flag;
    public ushort length;
    public ushort seq_num;
    public T_ROBOT robot;
    public T_MODULE receiver;
    public T_MODULE sender;
    public ushort cmd_Id;
    public byte crc8;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct T_MODULE
{
    public byte type;
    public byte id;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct T_ROBOT
{
    public byte type;
    public byte id;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct T_TAIL
{
    public ushort checkSum;
}

/// <summary>
/// Unlike T_HEADER, sender precedes receiver here, so bytes laid out for one header cannot be read
/// through the other.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct T_V1_HEADER
{
    public T_V1_SOF_VERSION sof;
    public byte crc8;
    public BRIREREL_PRO_MOUDLE_T sender;
    public BRIREREL_PRO_MOUDLE_T receiver;
    public ushort seqnum;
    public BRIREREL_PRO_CMD_TYPE_T cmd_type;
    public BRIREREL_PRO_CMD_T cmd_set_id;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct T_V1_SOF_VERSION
{
    public byte flag;
    public BRIREREL_PRO_VER_LEN_T v1;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct TeamInfo
{
    public uint TotalHP;
    public uint CurrentHP;
    public ushort Warning1Count;
    public ushort Warning2Count;
    public ushort Warning3Count;
    public ushort TotalHurt;
}

/// <summary>
/// The packed size is 4 + 256 + 8 + 256 + 256 + 256 + 4 = 1040 bytes. The name, draw, emblem and
/// college fields are raw bytes, not strings, so any text decoding is left to the reader.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct TeamNameAndLogo
{
    public int team_id;
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
    public byte[] team_name;
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
    public byte[] team_draw;
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
    public byte[] emblem;
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
    public byte[] college_name;
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
    public byte[] college_logo;
    public int score;
}

/// <summary>
/// Embeds two TeamNameAndLogo records inline after seven int records, for 4 + 4 + 28 + 2 × 1040 =
/// 2116 bytes. Each nested record needs its own arrays allocated, since the array fields of a new
/// struct are null.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct TeamNameAndLogos
{
    public int totalRound;
    public int currentRound;
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 7)]
    public int[] records;
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
    public TeamNameAndLogo[] teamsInfo;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct TechChanllengeStudentDataFromApp
{
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
    public byte[] data_arr;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct TechDeviceToServer_t
{
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
    public byte[] userData;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct TechSeverToDevice_t
{
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
    public byte[] userData;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct TechStudentDataSyncToClient
{
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
    public TechChanllengeStudentDataFromApp[] studentData;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct TestTimeDelayClientComplete
{
    public uint count;
}

/// <summary>
/// The packed size is 4 + 8 + 368 = 380 bytes. The 64-bit curTime follows the 32-bit seq at offset
/// 4 with no alignment gap.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct TestTimeDelayClientData
{
    public uint seq;
    public long curTime;
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 368)]
    public byte[] data;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct TestTimeDelayClientRecord
{
    public uint seqnum;
}

public enum TransformRelativeType
{
    Local = 0,
    World = 1,
}

public enum UnderpanMode
{
    UnderpanModeYawFollow = 0,
    UnderpanModeTank = 1,
    UnderpanModeFPV = 2,
    UnderpanModeAngularVelocity = 3,
    UnderpanModeWayPoint = 4,
    UnderpanModeNone = 5,
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct VideoHeartBeat
{
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 54)]
    public byte[] heart_beat_data;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct WarningNotify
{
    public byte type;
    public byte team;
    public byte robotID;
    public byte leftcredit;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct WeaponFireNotify
{
    public byte robotid;
    public byte bullet_type;
    public float speed;
    public float angle;
}

public enum arm_effect_enum
{
    EFFECT_OFF = 0,
    EFFECT_CONSTANTLY_BRIGHT = 1,
    EFFECT_RISING_ARROW = 2,
    EFFECT_CHARGE = 3,
    EFFECT_GAMEBUFF_BAR = 4,
    EFFECT_FLICK = 5,
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct baseShellControl
{
    public byte base_shell_control;
    public byte reserved0;
    public byte reserved2;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct chat_message
{
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
    public byte[] messages;
}

/// <summary>
/// Three bytes when packed; hit_type starts at the unaligned offset 1, which Pack = 1 permits.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct energy_armor_hit_upload_t
{
    public byte armor_id;
    public ushort hit_type;
}

public enum energy_ctrl_mode_enum
{
    ARM_CTRL_STOP = 0,
    ARM_CTRL_SPEED = 1,
    ARM_CTRL_POS = 2,
}

/// <summary>
/// Eleven bytes when packed (4 + 4 + 1 + 2); energy_set_arm_light holds five of these inline, 55
/// bytes in all.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct energy_light
{
    public uint armor_color;
    public uint arm_color;
    public byte effect;
    public ushort ext_var;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct energy_set_arm_light
{
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
    public energy_light[] lights;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct energy_set_arm_rotate
{
    /// <summary>
    /// Seven bytes when packed: ctrl_mode 1, rotate_speed 4, pos_deg 2.
    /// </summary>
    public byte ctrl_mode;
    public float rotate_speed;
    public ushort pos_deg;
}

/// <summary>
/// Twenty bytes: four floats followed by four single-byte fields.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct gps_data_t
{
    public float x;
    public float y;
    public float z;
    public float compass;
    public byte anchor_mask;
    public byte wifi_en;
    public byte rsv0;
    public byte rsv1;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct hp_change_detail_pct
{
    public float byattack;
    public float byoverspeed;
    public float byoverfreq;
    public float byoverpower;
    public float byoverheat;
    public float bymoduleoffline;
    public float bypunish;
    public float bykill;
    public float bycrash;
    public float bywifioffline;
}

/// <summary>
/// The all field is an ordinary field; no code here computes it from the other ten.
/// </summary>
public struct hp_change_detail_val
{
    public int byattack;
    public int byoverspeed;
    public int byoverfreq;
    public int byoverpower;
    public int byoverheat;
    public int bymoduleoffline;
    public int bypunish;
    public int bykill;
    public int bycrash;
    public int bywifioffline;
    public int all;
}

/// <summary>
/// Each member is a distinct power of two, so effects can be combined with bitwise OR and tested
/// with AND; DEFENCE_BUFF | ROBOT_DEAD gives 1 + 16 = 17. The enum has no Flags attribute, so
/// ToString on such a combined value prints the number rather than the member names.
/// </summary>
public enum lightEffect_t
{
    LIGHTEFFECT_DEFENCE_BUFF = 1,
    LIGHTEFFECT_ATTACK_BUFF1 = 2,
    LIGHTEFFECT_ATTACK_BUFF2 = 4,
    LIGHTEFFECT_BEGAIN_BUFF = 8,
    LIGHTEFFECT_ROBOT_DEAD = 16,
    LIGHTEFFECT_ROBOT_PUNISH_DEAD = 32,
    LIGHTEFFECT_ROBOT_REGAINNING = 64,
    LIGHTEFFECT_GOD_MODE = 128,
    LIGHTEFFECT_ROBOT_WARNING = 256,
    LIGHTEFFECT_FIRST_BLOOD = 512,
}

/// <summary>
/// up_data is 4 bytes inline (ushort, byte, byte), followed by the two ushort totals.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct magazine_t
{
    public tMagazineDownLinkData down_data;
    public tMagazineUpLinkData up_data;
    public ushort total_bullets;
    public ushort real_total_bullets;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct module_propert_t
{
    public byte type;
    public byte id;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct pkg_robot_status_t
{
    public robot_status_t status;
}

/// <summary>
/// Each of the three float arrays holds two inline elements of 8 bytes. The packed size is 4 + 4 +
/// 1 + 4 + 24 + 2 = 39 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct robot_data_sync
{
    public int curhp;
    public int maxhp;
    public byte level;
    public uint lightEffectMask;
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
    public float[] shooter_heat;
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
    public float[] shooterHeatThres;
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
    public float[] curHeatCool;
    public ushort guardstatus;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct robot_property_t
{
    public byte type;
    public byte id;
}

/// <summary>
/// 66 bytes when packed: hp 2, four floats 16, rssi 1, hwID 4, then system_status_t (23) and
/// gps_data_t (20) inline.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct robot_status_t
{
    public ushort hp;
    public float voltage;
    public float current;
    public float chassisPower;
    public float powerBuffer;
    public byte rssi;
    public uint hwID;
    public system_status_t status;
    public gps_data_t gps;
}

/// <summary>
/// Sixteen bytes: two unsigned 64-bit values back to back.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct syncTimeInfo
{
    public ulong recv_timestamp;
    public ulong trans_timestamp;
}

/// <summary>
/// Twenty one-byte status fields plus three reserved bytes give 23 bytes. Unlike the flags in
/// RobotSyncData, these are bytes rather than bools, so each stays one byte when marshalled.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct system_status_t
{
    public byte power;
    public byte rfid0;
    public byte rfid1;
    public byte camera;
    public byte blood0;
    public byte blood1;
    public byte shooterDetect0;
    public byte shooterDetect1;
    public byte shooterDetect2;
    public byte uwb;
    public byte armor0;
    public byte armor1;
    public byte armor2;
    public byte armor3;
    public byte armor4;
    public byte armor5;
    public byte armor6;
    public byte armor7;
    public byte armor8;
    public byte armor9;
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
    public byte[] reserved;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct tMagazineUpLinkData
{
    public ushort bullets;
    public byte status;
    public byte resvered1;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct tMagazineUpStatus
{
    public ushort priManazineStatus;
    public ushort subManazineStatus;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct tRobotOnAttackRuneRFID
{
    public byte AttackBuffID;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct tTimeCounterLinkData
{
    public ushort gameProgress;
    public float passtime;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct vtm_speed_sync
{
    public int clientid;
    public int current_freq;
    public int tx_connect;
    public int current_speed_rate;
    public int current_country_code;
}

namespace AnimationOrTween
{
    /// <summary>
    /// Reverse and Forward are -1 and 1, with Toggle at 0 between them. DisableCondition below uses
    /// the same -1 and 1 for its reverse and forward cases, so the two enums can be matched by
    /// numeric value.
    /// </summary>
    [DoNotObfuscateNGUI]
    public enum Direction
    {
        Reverse = -1,
        Toggle = 0,
        Forward = 1,
    }

    [DoNotObfuscateNGUI]
    public enum DisableCondition
    {
        DisableAfterReverse = -1,
        DoNotDisable = 0,
        DisableAfterForward = 1,
    }

    [DoNotObfuscateNGUI]
    public enum EnableCondition
    {
        DoNothing = 0,
        EnableThenPlay = 1,
        IgnoreDisabledState = 2,
    }

    [DoNotObfuscateNGUI]
    public enum Trigger
    {
        OnClick = 0,
        OnHover = 1,
        OnPress = 2,
        OnHoverTrue = 3,
        OnHoverFalse = 4,
        OnPressTrue = 5,
        OnPressFalse = 6,
        OnActivate = 7,
        OnActivateTrue = 8,
        OnActivateFalse = 9,
        OnDoubleClick = 10,
        OnSelect = 11,
        OnSelectTrue = 12,
        OnSelectFalse = 13,
    }
}

namespace JsonData
{
    /// <summary>
    /// No member has the value 13, so casting 13 yields an unnamed value that Enum.IsDefined
    /// reports as false.
    /// </summary>
    public enum EJsonDataType
    {
        Robot_StardardRobot = 1,
        Robot_HeroRobot = 2,
        Robot_EgeneerRobot = 3,
        Robot_SentryRobot = 4,
        Robot_AerialRobot = 5,
        Robot_StrongholdRobot = 6,
        Scene_BombMechanism = 7,
        Scene_ResourceIsland = 8,
        Scene_Bunker = 9,
        Scene_Bridge = 10,
        Scene_Dafu = 11,
        Common_Bullet = 12,
        Common_GameProgress = 14,
        Common_GameTime = 15,
        Common_Warning = 16,
        Common_BattleAccounts = 17,
    }
}

namespace Modules.RobotPhysics
{
    public struct GimbalAttitude
    {
        public float Pitch;
        public float Yaw;
        public float YawOpposite;
    }

    /// <summary>
    /// TeamID is read-only through the interface, while TeamNum, RoleID and the health and bullet
    /// values can also be set.
    /// </summary>
    public interface IVirtualRobot
    {
        bool IsControlSelf { get; set; }
        float HP { get; set; }
        float MaxHP { get; set; }
        ushort Bullets { get; set; }
        ushort MaxBullets { get; set; }
        int RoleID { get; set; }
        int TeamNum { get; set; }
        int TeamID { get; }
        Color LEDColor { get; }
        /// <summary>
        /// Inside this namespace the simple name UnderpanMode resolves to
        /// Modules.RobotPhysics.UnderpanMode, not to the global enum of the same name. Callers
        /// holding the global type must therefore cast.
        /// </summary>
        void Move(float throttle, float roll, float pitch, float yaw, UnderpanMode underpanMode);
        void StopGimbal();
        void ResetGimbal();
        void StopUnderpan();
        void SendInfraredRay(int abilities, int device);
        void InfraredRayTrigger(int abilities, int device);
        void SendBuffActive(int senderID, int abilities);
        void SendCameraDigitalZoom(long zoom, bool isSmooth);
        void Fire(int value);
        void ArmorBeHited(int ID, int value, int attackID);
        void SendRobotColor(Color color);
        void SendLEDReset();
        void BattleBegin(int teamCount, int playerID);
    }

    public enum SkillType
    {
        MagneticStorm = 1,
        ReverseOperation = 2,
        BulletInvalid = 3,
        SkillDazzled = 4,
    }

    /// <summary>
    /// Lists the same six modes with the same values, 0 through 5, as the global UnderpanMode. A
    /// cast between the two keeps each mode only as long as both lists stay in step.
    /// </summary>
    public enum UnderpanMode
    {
        UnderpanModeYawFollow = 0,
        UnderpanModeTank = 1,
        UnderpanModeFPV = 2,
        UnderpanModeAngularVelocity = 3,
        UnderpanModeWayPoint = 4,
        UnderpanModeNone = 5,
    }
}

namespace RockVR.Common
{
    public enum PlatformType
    {
        EDITOR = 0,
        WINDOWS = 1,
        OSX = 2,
        LINUX = 3,
        WEBGL = 4,
        IOS = 5,
        ANDROID = 6,
        UNKNOWN = 7,
    }
}

namespace SimulatorClientProto
{
    /// <summary>
    /// Small aliases Bullet at 1 and Big aliases Golf at 2, and PreferredAlias = false marks SMALL
    /// and BIG as the secondary protobuf names. Because each pair has equal values, a switch cannot
    /// list both Bullet and Small as case labels, and ToString on 1 may return either name.
    /// </summary>
    public enum BulletType
    {
        [Google.Protobuf.Reflection.OriginalNameAttribute("NONE")]
        None = 0,
        [Google.Protobuf.Reflection.OriginalNameAttribute("BULLET")]
        Bullet = 1,
        [Google.Protobuf.Reflection.OriginalNameAttribute("SMALL", PreferredAlias = false)]
        Small = 1,
        [Google.Protobuf.Reflection.OriginalNameAttribute("GOLF")]
        Golf = 2,
        [Google.Protobuf.Reflection.OriginalNameAttribute("BIG", PreferredAlias = false)]
        Big = 2,
    }
}
