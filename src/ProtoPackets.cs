/*
 * Fixed-layout message bodies and code enums for robot status, match state, lights, the video link
 * and serial modules. Each struct marked Sequential with Pack = 1 keeps its fields in declaration
 * order with no padding, so its byte offsets follow from the field sizes alone and suit
 * Marshal-based copying to and from raw buffers. MarshalAs attributes pin arrays and strings to
 * fixed inline lengths. Several structs nest others, so resizing an inner struct shifts every
 * later offset in the outer one. The enums supply the numeric values written into byte and integer
 * fields, and two interfaces describe self-serializing objects and an event registry keyed by
 * integer ID.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine;
using Google.Protobuf;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using DG.Tweening;
using Vectrosity;
using System.Xml.Serialization;

/// <summary>
/// Single-method contract for self-serialization; OnSerialize returns nothing, so any result stays
/// in the implementer's own state.
/// </summary>
public interface ISerializable
{
    void OnSerialize();
}

/// <summary>
/// Handlers are registered and removed by integer ID and Delegate; PostEvent names the EventLoop
/// that should carry the event, while SendEvent takes none.
/// </summary>
public interface INotifier
{
    void AddEvent(int id, Delegate del);
    void RemoveEvent(int id, Delegate del);
    void PostEvent(EventLoop loop, BaseEvent ev);
    void SendEvent(BaseEvent ev);
    void Clear();
}

public enum InterpolationType
{
	None = 0,
	Lerp
}

/// <summary>
/// One reserved byte, so the marshalled heartbeat body is exactly 1 byte long.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct HeartBeat
{
	public byte reserved;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct ErrorInfo
{
	public byte errorCode;
}

#region 机甲大师中SpacePort的协议
// 小地图机器人交互数据
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct AssistantPacketFlags
{
	/// <summary>
	/// Under Marshal's default rules each bool becomes a 4-byte value, so these three flags take 12
	/// bytes, not 3.
	/// </summary>
	public bool left_button;
	public bool middle_button;
	public bool right_button;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct CustomData
{
	public byte data1;
	public byte data2;
}

/// <summary>
/// The array is marshalled as exactly 256 inline bytes, so the body is 256 bytes whatever text it
/// holds.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct JudgeMessage
{
	[MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
	public byte[] message;
}

/// <summary>
/// Packed size is 55 bytes: two type bytes, the 5-byte name, three style bytes, seven ushort
/// coordinates and angles (14 bytes), the length byte and a 30-byte text area.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct CustomUIData
{
	public byte operate_type;
	public byte graphic_type;
	[MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
	public byte[] graphic_name;
	public byte layer;
	public byte color;
	public byte width;
	public ushort start_x;
	public ushort start_y;
	public ushort radius;
	public ushort end_x;
	public ushort end_y;
	public ushort start_angle;
	public ushort end_angle;
	public byte text_length;
	[MarshalAs(UnmanagedType.ByValArray, SizeConst = 30)]
	public byte[] text;

}

/// <summary>
/// Position is a property, not a field, so it adds nothing to the layout; the body is the 2-byte id
/// plus three floats, 14 bytes, and setting Position writes x, y and z together.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct AssistantText
{
	public ushort id;
	public float x;
	public float y;
	public float z;
	public Vector3 Position { get { return new Vector3(x, y, z); } set { x = value.x; y = value.y; z = value.z; } }
}

/// <summary>
/// With default bool marshalling isHidden takes 4 bytes, giving 2 + 2 + 4 + 4 + 5 × 4 = 32 bytes
/// for this body.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct AssistantImage
{
    public ushort guid;
    public ushort id;
    public bool isHidden;
    public int curve_type;
    public float duration;
    public float x;
    public float y;
    public float z;
    public float pitch;
}

/// <summary>
/// The id comes first in this and each smaller image message below; here the bool makes the body 2
/// + 4 = 6 bytes by default.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct AssistantImageSetActive
{
    public ushort id;
    public bool isHidden;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct AssistantImageMove
{
    public ushort id;
    public int curve_type;
    public float duration;
    public float x;
    public float y;
    public float z;
    public float pitch;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct AssistantImageRotate
{
    public ushort id;
    public float x;
    public float y;
    public float z;
    public float pitch;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct AssistantImageScale
{
    public ushort id;
    public int scale;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct AssistantImageSpriteId
{
    public ushort id;
    public int spriteId;
}

/// <summary>
/// Unlike the wire bodies here it has no Pack = 1, so any marshalled form would use default field
/// alignment.
/// </summary>
public struct APPointInfo
{
 #region 坐标系下盘动态添加的标记
    public int id;
    public int spriteId;
    public Vector3 localPosition;
    public Vector3 localRotation;
    public Vector3 localScale;
    public int curveType;
    public float duration;
    public bool isHidden;
    #endregion
}

/// <summary>
/// 小地图信息的数据
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct MapInfoDataPacket
{
	public int stageNum;
	public ushort NumTagSize;
	/// <summary>
	/// packageData is a managed List reference, so unlike the other bodies this struct has no fixed
	/// marshalled size.
	/// </summary>
	public List<MapName> packageData;
}

/// <summary>
/// 可移动机箱的细节？
/// </summary>
public struct MapName
{
	public string Name;
	public Vector3 Position;
	public Vector3 Angle;
	public float Scale;
	public Vectrosity.VectorLine Lines;
}

#endregion

/// <summary>
/// 游戏/对局中状态相关：相较于NetDataDefines,演变来的
/// </summary>
#region 游戏/对局中状态相关
// 游戏中机器人连接状态
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct RobotConnectStatusSync
{
	public int robotID;
	public int physicalStatus;
	public int logicStatus;
}

/// <summary>
/// 游戏中机器人是否死亡  BattleDataManagement - 129
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct AmorLife
{
	/// <summary>
	/// Packed as 1 + 4 + 4 × 4 = 21 bytes; the float follows the id byte directly with no alignment
	/// gap.
	/// </summary>
	public byte amorId;
	public float amor_life;
	public uint golf_count;
	public uint bullet_count;
	public uint collision_count;
	public uint sum_check;
}

/// <summary>
/// Same field list and 21-byte layout as AmorLife, so a buffer written for one decodes as the
/// other.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct AmorLifeNotify
{
	public byte amorId;
	public float amor_life;
	public uint golf_count;
	public uint bullet_count;
	public uint collision_count;
	public uint sum_check;//其他四个数据相加
}
#endregion

//3.1 空中机器人
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct AircraftStatus
{
	/// <summary>
	/// Packed size is 15 bytes: three status bytes, two ushort energy values, then two uints.
	/// </summary>
	public byte status;
	public byte online;
	public byte curRobot;
	public ushort curEnery;
	public ushort maxEnery;
	public uint hoverTime;
	public uint errorCode;
};

/// <summary>
/// Values start at 1, so a zeroed status field matches no named value.
/// </summary>
public enum AirplaneStatus
{
	AddEnery = 1,
	FillEnery = 2,
	PowerOn = 3,
	Off = 4
}

//3.2 气膜点
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct FirePointStatus//注意排序
{
	/// <summary>
	/// Sequential layout makes field order the byte order: the three bytes sit at offsets 0 to 2
	/// and the ushorts at 3, 5 and 7, 9 bytes per entry.
	/// </summary>
	public byte status;
	public byte online;
	public byte curRobot;
	public ushort currentHp;
	public ushort totalHp;
	public ushort errorCode;
};

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct FirePointStatusSyncData
{
	/// <summary>
	/// Exactly two 9-byte entries are marshalled inline, 18 bytes; Marshal rejects an array whose
	/// length differs from SizeConst when writing.
	/// </summary>
	[MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
	public FirePointStatus[] firePointStatus;
}

//3.3 补弹机器人二级信息(未完
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct MagazineStatus
{
	public byte status;
	public byte online;
	public ushort curBullet;
	public ushort TotalBullet;
	public ushort priErrorCode;
	public ushort subErrorCode;
};

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct MagazineStatusSyncData
{
	/// <summary>
	/// Two 10-byte MagazineStatus entries (two bytes plus four ushorts) inline, 20 bytes in all.
	/// </summary>
	[MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
	public MagazineStatus[] magazineStatus;
}

//3.4 复活及其它基地机器人二级信息(未完
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct BaseRobotDevStatus
{
	/// <summary>
	/// All eleven fields are bytes, so each offset equals its field position and an entry is 11
	/// bytes; the sync body below holds two, 22 bytes.
	/// </summary>
	public byte status;
	public byte online;
	public byte base_moto_one_status;
	public byte base_moto_one_block_status;
	public byte base_moto_one_online_status;
	public byte base_moto_two_status;
	public byte base_moto_two_block_status;
	public byte base_moto_two_online_status;
	public byte base_moto_three_status;
	public byte base_moto_three_block_status;
	public byte base_moto_three_online_status;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct BaseRobotDevStatusSyncData
{
	[MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
	public BaseRobotDevStatus[] baseRobotDevStatus;
}

//3.5 技能符机器人二级信息(未完
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct AttackRuneStatus
{
	/// <summary>
	/// remainTime sits at offset 5 after five single bytes, giving 8 bytes per entry and 16 for the
	/// pair in the sync body below.
	/// </summary>
	public byte status;
	public byte online;
	public byte robotID;
	public byte teamid;
	public byte round;
	public ushort remainTime;
	public byte errorCode;
};

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct AttackRuneStatusSyncData
{
	[MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
	public AttackRuneStatus[] attackRuneStatus;
}

//3.6 靶灯和大能量机关灯带等
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct GroundLightStatusSyncData// 合在一起的灯光效果
{
	[MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
	public byte[] groundLightStatus;//0～9 暂未请求
};

//4 大能量
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct ICRAResultSync //比赛结果同步
{
	/// <summary>
	/// ByValTStr stores teamName in a fixed 32-character buffer that also holds the terminator, so
	/// at most 31 characters survive marshalling; with the default Ansi character set the body is
	/// 32 + 5 × 4 + 4 = 56 bytes.
	/// </summary>
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
	public string teamName;
	public int round;
	public int blueTeamDamage;
	public int gameLeftTime;
	public int redTeamDamage;
	public int attendRobotNumber;
	public float score;
}



/// <summary>
/// 一般是机器人详细数据中的一部分
/// </summary>
//受击扣血回调（80）
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct AmorAttackNotify
{
	/// <summary>
	/// Two id bytes then two floats, 10 bytes with no padding.
	/// </summary>
	public byte amorId;
	public byte attackId;
	public float fixHPDiff;
	public float remHP;
}

//死亡时长通知（94）
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct AmorDeadTime
{
	public byte amorId;
	public uint dt;
}
//Buff详细状态通知（99）
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct BuffItem
{
	public byte buffId;
	public float cdTime;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct BuffSlot
{
	/// <summary>
	/// Eight 5-byte BuffItem entries inline, 40 bytes; the array needs exactly eight elements when
	/// marshalled.
	/// </summary>
	[MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
	public BuffItem[] buffArray;
}


/// <summary>
///  信号弹信息？？？
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct ReleaseSignalNotice
{
	public byte robotId;//操作的机器人ID
	public byte delayTime;//释放的延迟时间，单位：s
}


/// <summary>
/// 信号弹预估信息？？？
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct SignalEstimateInfo //机器人向自己队伍下发
{
	/// <summary>
	/// delayTime is a ushort here but a byte in ReleaseSignalNotice, so the two bodies are not
	/// interchangeable; this one is 1 + 2 + 2 + 4 + 4 = 13 bytes.
	/// </summary>
	public byte releaserID;//释放信号弹的机器人ID
	public ushort delayTime;//释放的延迟时间，单位：s
	public ushort estimateLastTime;//预计的机器人落点的存在时间，单位：s
	public float estimatePointX;//预计的机器人落点的X坐标，单位：cm
	public float estimatePointY;//预计的机器人落点的Y坐标，单位：cm
}


/// <summary>
/// 对局
/// </summary>
#region 对局
/// <summary>
/// 机器人准备状态通知
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct ClientStatusSync
{
	public int clientID;//用户ID
	public int status;//Client是否就绪 0未准备好 1已准备好
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct AllClientStatusSync
{
	[MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
	public byte[] status;
} // 存储12个clientID准备状态,存在WinsockHelper处，处理后留存至ClientDataManager

/// <summary>
/// 游戏模式
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct GameModeSync
{
	public int GameMode;
}

/// <summary>
/// 当前对局情况
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public class CurrentProgress
{
    /// <summary>
    /// A class rather than a struct, so assignments share one instance; with default bool
    /// marshalling isPaused adds 4 bytes after the int.
    /// </summary>
    public int curProgress;
    public bool isPaused;
}

//策划的新数据//2019
/// <summary>
/// 机器人变化
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct RobotBaseDataSync //由于一些字段目前不需要更新为了保持代码结构一致，选择删除无用字段。
{
	/// <summary>
	/// Packs to 81 bytes: 2 + 1 + 1 + 1 + 4 for the leading fields, then eighteen 4-byte values.
	/// RobotBaseDataSyncV13 is also 81 bytes, but it puts robot_flag before cpuID, so every offset
	/// from cpuID on differs and neither layout decodes the other's buffer.
	/// </summary>
	public ushort userid;
	public byte id;
	public byte type;
	public byte level;
	public uint cpuID;
	public int fixHp;
	public float fixPower;
	public float fixPowerBufferRecoverable;
	public float fixPowerBufferUnrecoverable;
	public float fixSmallSpeed;
	public float fixSmallFreq;
	public float fixSmallHeatEnergy;
	public float fixSmallHeatEnergyCoolRate;
	public float fixBigSpeed;
	public float fixBigFreq;
	public float fixBigHeatEnergy;
	public float fixBigHeatEnergyCoolRate;
	public float expOffer;
	public float curExpAddRate;
	public int curRebornCD;
	public float fixExpUpgradeNeed;
	public float fixExpAddRate;
	public int fixRebornCD;
}

/// <summary>
/// Clinet版本号
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct ClientVersion
{
	/// <summary>
	/// Four ints inline, 16 bytes; the array must hold exactly four elements when marshalled.
	/// </summary>
	[MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
	public int[] version;
}
#endregion

#region 循环赛/淘汰赛
/// <summary>
/// Packed size is 12 bytes: three Int16 mouse axes, two button bytes, the key word and a reserved
/// word.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct Input_Device_Status
{
	public Int16 mouse_x;
	public Int16 mouse_y;
	public Int16 mouse_z;
	public byte left_button_down;
	public byte right_button_down;
	public UInt16 keyboard_value;
	public UInt16 reserved;
}
#endregion






#region 遥控器解码（暂无）
// 底盘控制
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct ChassisCtrlInput
{
	/// <summary>
	/// A UInt16 is wide enough for every KeyBoard flag, up to B at 1 &lt;&lt; 15.
	/// </summary>
	public UInt16 keyboard;//KeyBoard binary数据
	public float relativeAngle;
	public Int16 mouseX;
	public Int16 mouseY;
	public float framePeriod;
	public VectorPhysic chassisInputVelocity;
}

/// <summary>
/// Each key owns one bit, so a set of held keys is their OR: W with Shift is 1 | 16 = 17, and a
/// single key is tested with a bitwise AND against its flag.
/// </summary>
[Flags]
public enum KeyBoard
{
	KEY_PRESSED_OFFSET_W = 1 << 0,
	KEY_PRESSED_OFFSET_S = 1 << 1,
	KEY_PRESSED_OFFSET_A = 1 << 2,
	KEY_PRESSED_OFFSET_D = 1 << 3,
	KEY_PRESSED_OFFSET_SHIFT = 1 << 4,
	KEY_PRESSED_OFFSET_CTRL = 1 << 5,
	KEY_PRESSED_OFFSET_Q = 1 << 6,
	KEY_PRESSED_OFFSET_E = 1 << 7,
	KEY_PRESSED_OFFSET_R = 1 << 8,
	KEY_PRESSED_OFFSET_F = 1 << 9,
	KEY_PRESSED_OFFSET_G = 1 << 10,
	KEY_PRESSED_OFFSET_Z = 1 << 11,
	KEY_PRESSED_OFFSET_X = 1 << 12,
	KEY_PRESSED_OFFSET_C = 1 << 13,
	KEY_PRESSED_OFFSET_V = 1 << 14,
	KEY_PRESSED_OFFSET_B = 1 << 15
}
#endregion

#region 指令

/// <summary>    
/// 升降机控制类型
/// </summary>
public enum LiftControlType
{
	Auto,
	Manual
}

/// <summary>    
/// 升降机控制指令
/// </summary>
public enum LiftCommand
{
	/// <summary>
	/// None is 0, so a default-initialized command is neither Rise nor Fall.
	/// </summary>
	None,
	Rise,
	Fall
}

/// <summary>    
/// 升降机状态
/// </summary>
public enum LiftState
{
	Running,
	Up,
	Down,
	Error
}

/// <summary>    
/// 升降机错误等级
/// </summary>
public enum LiftErrorLevel
{
	Normal,
	Warning,
	Error
}




/// <summary>    
/// 飞碟机控制类型
/// </summary>
public enum FlycatControlType
{
	Auto,
	Manual
}

/// <summary>    
/// 飞碟机控制指令
/// </summary>
public enum FlycatCommand
{
	None,
	Reset,
	Prepared,
	Recycle
}

/// <summary>    
/// 飞碟机状态
/// </summary>
public enum FlycatState
{
	Running,
	Resetted,
	PREPARED,
	Recycled,
	Error
}

/// <summary>    
/// 飞碟机错误等级
/// </summary>
public enum FlycatErrorLevel
{
	Normal,
	Warning,
	Error
}
#endregion

#region 热键
public enum OrderServerType
{
	AddBuff,
	RemoveBuff,
	RemoveAllBuff
}
#endregion


#region 语言
public enum LanguageOption
{
	SimplifyChinese,
	TraditionalChinese,
	English,
	Japanese
}
#endregion


#region Proto封包
/// <summary>
/// Packed size is 24 bytes: two uint versions, the 12-byte deviceId and a reserved uint.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct QueryRobotInfoResult
{
	public uint loader_version;
	public uint app_version;
	[MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
	public byte[] deviceId;
	public uint reserved;
};

[StructLayout(LayoutKind.Sequential, Pack = 1)]//01-666
public struct Data_Body_Prefix
{
	public UInt16 sequence_number;
	public UInt16 cmd_id;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct RESTART_ACK
{
	public byte result;//是否进2.0App  0--获取失败，1--成功；（处理不了，如果服务器收到是1就会直接重启）
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct COUNTRY_CODE_ACK
{
	public byte result;//是否进2.0App  0--获取失败，1--成功；
	public byte country_code;//国家码 86--大陆； 852--港澳台
}

/// <summary>
/// PC端到主控模块（02-666C
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct Device_LightEffect_Commond
{
	public byte device_id;
	public uint device_color;
	public byte device_mode;
	public byte device_both;
	/*
   新增加状态指示灯命令。当Unity按键前端已经做了控制策略后，用于直接操控底盘灯
   描述	|偏移位置	|大小(byte)|备注
   设备ID	|0	|1	|
   颜色	|1	|4	|
   模式	|5	|1	|
   并行标志	|6	|1	|
   */
}

/// <summary>
/// 心跳（02-666a propass）
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct LightEffectHeartBeat
{
	public byte id;
}

#region 02-666b
public enum BASEDEVICE_LIGHTEFFECT
{
	Invalid = 0,
	Normal = 0x01,
	TurnLightON = 0x02,
	QuickFlashingLight = 0x03,
	White = 0x04,
}

/// <summary>
/// 胜利方灯光效果
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct LightEffectBaseDevice
{
	public byte baseDevice;//0:Invalid 1:Normal 2:TurnLightON 3:QuickFlashingLight 4:White
	/// <summary>
	/// gameProgress starts at offset 1 and passtime at 3, 7 bytes in all; the recover-point and
	/// blockhouse light bodies below share this byte, ushort, uint layout.
	/// </summary>
	public UInt16 gameProgress;
	public UInt32 passtime;
} //建议统一 客户机与基地 与战斗精度同步：に

/// <summary>
/// Values run from 0 to 6 and fit the single byte field of LightEffectRecoverPoint.
/// </summary>
public enum RECOVERPOINT_LIGHTEFFECT
{
	Invalid = 0,
	Yellow_Breathe = 0x01,
	QuickFlashingLight = 0x02,
	Circulation = 0x03,
	White = 0x04,
	Yellow = 0x05,
	Normal = 0x06,
}
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct LightEffectRecoverPoint
{
	public byte recoverPoint;//0:Invalid 1:Yellow_Breathe 2:QuickFlashingLight 3:Circulation 4:White
	public UInt16 gameProgress;
	public UInt32 passtime;
}

public enum BLOCKHOUSE_LIGHTEFFECT
{
	Invalid = 0,
	Yellow_Breathe = 0x01,
	Red = 0x02,
	Blue = 0x03,
	White = 0x04,
	Yellow = 0x05,
}
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct LightEffectBlockHouse
{
	public byte blockHouseOnBridge;//0:Invalid 1:Yellow_Breathe 2:QuickFlashingLight 3:Circulation 4:White
	public UInt16 gameProgress;
	public UInt32 passtime;//单位ms
}
#endregion

#region camera
/// <summary>
/// Six bytes: configuration_id, a ushort freq_id, camp_freq, then a ushort freq; VideoPanel2019
/// fills it with configuration 15 and writes the same value into freq_id and freq.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct DUSS_MB_CMD_HDVT_SET_CONFIG__INFO
{
	public byte configuration_id;//配置ID  设置255为需要重启
	public UInt16 freq_id;//频点
	public byte camp_freq;//阵营频点
	public UInt16 freq;//频点频率 2字节
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct DUSS_MB_CMD_HDVT_SET_CONFIG__INFO_CUSTOM_DATA
{
	public byte configuration_id;//配置ID  设置255为需要重启
	public UInt16 custom_data;//自定义数值
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct DUSS_MB_CMD_HDVT_RACING_PUSH_CHANNEL_INFO
{
	public byte configuration_id;
};
#endregion











public interface IVirtualRobotPhysic
{
    bool IsControlSelf { get; set; }
    void Move(float throttle, float roll, float pitch, float yaw, UnderpanMode underpanMode);
    void StopGimbal();
    void ResetGimbal();
    void StopUnderpan();
}
#endregion

#region 设备

/// <summary>
/// 模块类型（8bit）
/// </summary>
public enum ModuleType
{
	/// <summary>
	/// Every value fits in one byte, 0x01 to 0x0E for devices plus 0x80 and 0xFF, so a cast to byte
	/// keeps it intact.
	/// </summary>
	MAIN_CONTROLLER = 0x01,
	STRIKE_SENSOR = 0x02,
	SPEED_CHECKER = 0x03,
	RFID = 0x04,
	BLOOD_BAR = 0x05,
	CAMERA = 0x06,
	VIDEO_TRANSFER = 0x07,
	WIRELESS_LINK = 0x08,
	MOTOR_DRIVER = 0x09,
	ROBOT_CONTROL = 0x0A,
	BLOOD_POOL = 0x0B,
	TRAP = 0x0C,
	AIRCRAFT_TRIGGER = 0x0D,
	UWB = 0x0E,
	PC = 0x80,
	ALL = 0xFF
};

public enum BASEROBOTDEVCTRL
{
	SELFCHECK = 0,
	OPEN,
	CLOSE
}

public enum BULLET_TYPE
{
	NORMAL = 1,
	GOLFBALL = 2,
	STRIKE = 3
}

/// <summary>
/// Apart from 0 each value is one bit, so several can be OR-ed: speed block with motor error gives
/// 1 | 8 = 9. The enum has no [Flags] attribute, so ToString of such a combination prints the
/// number.
/// </summary>
public enum MAGZINESTATUS
{
	MANAZINE_NOMAL = 0,            //弹仓就绪
	MANAZINE_SPEED_BLOCK = 1 << 0,   //弹仓卡弹
	MANAZINE_MOTOR_BLOCK = 1 << 1,   //弹仓电机卡弹
	MANAZINE_EMP = 1 << 2,   //电磁干扰
	MANAZINE_MOTOR_ERROR = 1 << 3,   //电机异常
	MANAZINE_SPEED_ERROR = 1 << 4,   //测速异常
}

public enum HPCHANGE_REASON
{
    ATTACK = 0,         //受击
    OVERSPEED = 1,      //超速
    OVERCLOCK = 2,      //射速超频
    POWEROVERFLOW = 3,  //超功率
    MODULEOFFLINE = 4,  //模块离线
    DEC_AREA = 5,        //减速区域
    PUNISH = 6,        //其他原因惩罚
    UVA_ILLEGAL = 7,    //非法接收无人机信息
    RFID_ADD_BLOOD = 8,  //获得RFID卡加血
    TEST = 9,	          //测试指令加血
    RUNE = 10, //击打符文加血
    RECOVER = 11,//恢复点恢复血量
    SERVERRESET = 12, //重置
    SERVERKILL = 13 //服务器击杀机器人
}

public enum RobotCtrlCmdType
{
	None = 0,
	Find = 1,
	ChassisPowerOff = 2,
	GimbalPowerOff = 3,
	ShootPowerOff = 4,
	ReviveProgress = 5,
	KickOffRobot = 6,
	SetPowerBuffer = 7
}


public enum GimbalControlMode
{
	HallEncoder,
	Gyroscope
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct Common_Payload
{
	public byte robot_id;
	public byte length;
}

/// <summary>
/// build_date sits at offset 1 as a 4-byte uint with no gap after version, so the body is 6 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct Module_InitCfg_Sync_Data
{
	public byte version;
	public uint build_date;
	public byte assist_id;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct CommonHeader_V1
{
	public byte hdr_flag;
	public byte length;
	public byte protocol_version;
	public byte crc8;
}


[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct MoudleNum
{
	public byte physicalShooterSum;
	public byte physicalChassisSum;
	public byte physicalGimbalSum;
	public byte physicalAmorSum;
	public byte physicalBattSum;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct HealthCalc
{
	public UInt16 healthPointStart;
	public UInt16 healthPointFull;
	public UInt16 bulletHurt;
	public UInt16 golfHurt;
	public UInt16 impactHurt;
}


/// <summary>
/// Starts with four ushorts (8 bytes) and the 12-byte table; the three 3-element struct arrays that
/// follow are also inline, so their element sizes set all later offsets.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct GameLimit
{
	public UInt16 powerThreshold;
	public UInt16 powerBuffer1;
	public UInt16 powerBuffer2;
	public UInt16 powerMaxhurt;
	[MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
	public byte[] powerHurtTab;//功率伤害
	[MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
	public ShooterLimit[] shooterLimits;
	[MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
	public HeatLimit[] heatLimits;
	[MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
	public ShooterFreqLimit[] freqLimits;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct MapAngleOffset
{
	public float yawOffset;
}

/// <summary>
/// Packed as 2 + 2 + 12 + 1 + 2 = 19 bytes; heatCDStep follows the one-byte frequency with no gap.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct HeatLimit
{
	public ushort heatSpdThreshold;
	public ushort heatSpdMaxHurt;
	[MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
	public byte[] heatHurtTab;
	public byte heatCDFreq;
	public UInt16 heatCDStep;//以tick为单位，由当前总热量扣除
}

/// <summary>
/// Nested structs lie inline: color at offset 0, moudleNum at 1 (5 bytes), healthCalc at 6 (10
/// bytes) and gameLimit from 16.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct RobotInitCfgTab
{
	public byte color;
	public MoudleNum moudleNum;
	public HealthCalc healthCalc;
	public GameLimit gameLimit;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct Generic_PlayerName_Sync_Data
{
	[MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
	public byte[] player_name;
}

/// <summary>
/// A class, so copies of a reference share the same two fields.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public class BaseDefenceNotify
{
	public byte baseid;
	public byte defenceType;
}


[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct AttackRuneHitReq
{
	public byte attackRuneID;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct RobotFirstData
{
	public UInt16 userid;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct BattleFirstData
{
	public byte progress;//比赛进程 0:无 1:Prepare 2:15秒倒计时 3:开始战斗
	/// <summary>
	/// isPaused marshals as 4 bytes by default, so this struct is 5 bytes, not 2.
	/// </summary>
	public bool isPaused;//开始战斗后 暂停状态。机器人重启后根据该信息恢复比赛
}
/// <summary>
/// Offsets are gameMode 0, battleFirstData 1 (5 bytes), robotsFirstData 6 (16 × 2 = 32),
/// clinetStatus 38 (12) and robotstatus from 50, with courtYawOffset last; every fixed array must
/// have its declared length when marshalled.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct FirstSync
{
	public byte gameMode;
	public BattleFirstData battleFirstData;
	[MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
	public RobotFirstData[] robotsFirstData;
	[MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
	public byte[] clinetStatus;
	//机器人血量
	[MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
	public RobotStatusNotify[] robotstatus;

	//偏航补偿角度
	public float courtYawOffset;
};
#endregion


#region ArBlb


#endregion




/// <summary>
/// PC控制的反向、移动协议
/// </summary>
public enum MovementControlType
{
	Error,
	DMCStepValue,
	DMCMove,
	DMCCenter,
	DMCMouseKeyboard
}




#region Propass
/// <summary>
/// Packed size is 6 bytes: two single-byte selectors, then a signed 32-bit baud rate.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct DUSS_MB_REQ_SET_BAUNDRATE
{//设置模块波特率         11H
 /// <summary>
 /// 模块类型，用于指定待设置的模块
 /// </summary>
	public byte module_type;
    /// <summary>
    /// 模块ID，指定待设置的模块子节点
    /// </summary>
	public byte moudle_id;
    /// <summary>
    /// 波特率
    /// </summary>
	public Int32 baudrate;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct RobotBaseDataSyncV13
{
	public UInt16 userid;
	public byte id; //us or red/blue	//1
	public byte type;//1-英雄\2-工程\3-步兵\4-空军\5-哨兵\6-飞镖\7-基地？\8-小场地？//1
	public byte level;//机器人等级	//1

	public UInt32 robot_flag; // 比赛种类（23地面赛 26， 机甲赛 31）的标志
	public UInt32 cpuID;//cpu标识，//4

	/// <summary>
	/// No bool fields, so each field keeps its own size: 2+1+1+1+4+4, then 17 four-byte fields, 81
	/// bytes.
	/// </summary>
	public Int32 fixHp;//机器人初始血量 1王势//4
	public float fixPower;//机器人功率其实值 1000/1005 //4
	public float fixPowerBuffer;// //4
	public float fixSmallSpeed;// 24970//4
	public float fixSmallFreq;//小管射频  3200//4
	public float fixSmallHeatEnergy;// 360//4
	public float fixSmallHeatEnergyCoolRate;//32//4
	public float fixBigSpeed;// 37622//4
	public float fixBigFreq;//大管射频  1//4
	public float fixBigHeatEnergy; //600//4
	public float fixBigHeatEnergyCoolRate;//40//4

	public float expOffer;//经验击杀奖励	//4
	public float curExpAddRate;//当前经验加成	//4
	public Int32 curRebornCD;//当前复活CD	//4
	public float fixExpUpgradeNeed;//当前升级需求经验	//4
	public float fixExpAddRate;//经验被动增益	//4
	public Int32 fixRebornCD;//固定复活CD	//4
}
#endregion
