/*
 * Declares fixed binary layouts for protocol messages, plus constant tables for user IDs, endpoint
 * and team codes, login results and game-master command words. Every class with instance fields
 * uses sequential layout with Pack = 1, so its fields sit back to back in declaration order with
 * no padding bytes. Each ByValArray field reserves exactly SizeConst elements, so every layout has
 * a fixed marshalled size. Several layouts embed types declared elsewhere, and their sizes add to
 * the total.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// Marshals to 5 bytes: sof at offset 0, datalen at 1–2 (host byte order), seq at 3 and crc8 at 4.
/// Reordering the fields changes these offsets.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public class FrameHeader
{
    public byte sof;
    public ushort datalen;
    public byte seq;
    public byte crc8;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public class HeartbeatWithStudentPC
{
    /// <summary>
    /// A lone ushort, so this layout is 2 bytes.
    /// </summary>
    public ushort cmd;
}


[StructLayout(LayoutKind.Sequential, Pack = 1)]
public class CommunicationByteData
{
    public ushort cmd;

    /// <summary>
    /// The 128-byte payload follows the 2-byte cmd, giving a 130-byte layout whatever the array's
    /// actual length.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)]
    public byte[] data;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public class Communication
{
    /// <summary>
    /// Three ushorts give 6 bytes. The ushort fields can hold every StuComUserID value, the largest
    /// being 535.
    /// </summary>
    public ushort dataid;
    public ushort senderid;
    public ushort receiverid;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public class ClientCustomData
{
    /// <summary>
    /// Three 4-byte floats and one byte make 13 bytes, with mask at offset 12.
    /// </summary>
    public float data1;
    public float data2;
    public float data3;
    public Byte mask;
}

public class CommunicationType
{
    /// <summary>
    /// Two independent code groups share this class: endpoint kinds 1–3 and team colours 1–2 reuse
    /// the same numbers, so the field being read decides which group applies.
    /// </summary>
    public const byte Robot = 1;
    public const byte Client = 2;
    public const byte StudentPC = 3;

    public const byte None = 0;

    public const byte Red = 1;
    public const byte Blue = 2;

    /// <summary>
    /// 255 is the largest value a byte can hold.
    /// </summary>
    public const byte TeamAll = 255;

}

public class StuComUserID
{
    /// <summary>
    /// Robots are red 1-7 and blue 11-17. Clients are 256 and student PCs 512 plus 1-7 for red and
    /// 17-23 for blue: CLIENT_BLUE1 273 = 256 + 17, STUPC_BLUE1 529 = 512 + 17.
    /// </summary>
    public const int ROBOT_RED1 = 1;
    public const int ROBOT_RED2 = 2;
    public const int ROBOT_RED3 = 3;
    public const int ROBOT_RED4 = 4;
    public const int ROBOT_RED5 = 5;
    public const int ROBOT_RED6 = 6;
    public const int ROBOT_RED7 = 7;

    public const int ROBOT_BLUE1 = 11;
    public const int ROBOT_BLUE2 = 12;
    public const int ROBOT_BLUE3 = 13;
    public const int ROBOT_BLUE4 = 14;
    public const int ROBOT_BLUE5 = 15;
    public const int ROBOT_BLUE6 = 16;
    public const int ROBOT_BLUE7 = 17;

    public const int CLIENT_RED1 = 257;
    public const int CLIENT_RED2 = 258;
    public const int CLIENT_RED3 = 259;
    public const int CLIENT_RED4 = 260;
    public const int CLIENT_RED5 = 261;
    public const int CLIENT_RED6 = 262;
    public const int CLIENT_RED7 = 263;

    public const int CLIENT_BLUE1 = 273;
    public const int CLIENT_BLUE2 = 274;
    public const int CLIENT_BLUE3 = 275;
    public const int CLIENT_BLUE4 = 276;
    public const int CLIENT_BLUE5 = 277;
    public const int CLIENT_BLUE6 = 278;
    public const int CLIENT_BLUE7 = 279;

    public const int STUPC_RED1 = 513;
    public const int STUPC_RED2 = 514;
    public const int STUPC_RED3 = 515;
    public const int STUPC_RED4 = 516;
    public const int STUPC_RED5 = 517;
    public const int STUPC_RED6 = 518;
    public const int STUPC_RED7 = 519;

    public const int STUPC_BLUE1 = 529;
    public const int STUPC_BLUE2 = 530;
    public const int STUPC_BLUE3 = 531;
    public const int STUPC_BLUE4 = 532;
    public const int STUPC_BLUE5 = 533;
    public const int STUPC_BLUE6 = 534;
    public const int STUPC_BLUE7 = 535;
}

public class Proto_Prefix
{
    /// <summary>
    /// 0x2000 is 8192.
    /// </summary>
    public const int CONTROL_PC_ROBOT = 0x2000;
}

public static class RemoteEventDef
{
    public static int RE_EnergyArmorHit = 1;
    public static int RE_BaseStataionArmorHit = 2;
}

public class ClientLoginResult
{
    public const int LOGIN_OK = 0;
    public const int LOGIN_ALREADY_EXISTS = 1;
    public const int LOGIN_PERMISSION_DENIED = 2;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public class ClientLoginReq
{
    /// <summary>
    /// Offsets: client_name at 0–15, client_version at 16–19 and user_id at 20, for 21 bytes in
    /// all.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
    public byte[] client_name;
    public UInt32 client_version;
    public byte user_id;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public class ClientLoginAck
{
    /// <summary>
    /// A 4-byte unsigned field, while the ClientLoginResult codes are declared as int constants
    /// 0–2.
    /// </summary>
    public uint result;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public class GameMangerCommand
{
	/// <summary>
	/// A single byte, so len ranges from 0 to 255, and the cmd array that follows starts at offset
	/// 1.
	/// </summary>
	public byte len;    

    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)]
    public byte[] cmd;
}

public class GM_COMMAND
{
	/// <summary>
	/// The GM_COMMAND words are plain ASCII text, and the longest, RESETALLROBOTS, is 14
	/// characters.
	/// </summary>
	public const string GM_CMD_STARTGAME = "STARTGAME";
	public const string GM_CMD_RESETGAME = "RESETGAME";
	public const string GM_CMD_SELFCHECK = "SELFCHECK";
	public const string GM_CMD_PREPAREGAME = "PREPAREGAME";
	public const string GM_CMD_RESETALLROBOTS = "RESETALLROBOTS";
	public const string GM_CMD_KILLALLROBOTS = "KILLALLROBOTS";
	public const string GM_CMD_WIN = "WIN";
	public const string GM_CMD_WARNING = "WARNING";
	public const string GM_CMD_PENALTY = "PENALTY";
	public const string GM_CMD_ADDBUFF = "ADDBUFF";
	public const string GM_CMD_REMOVEBUFF = "REMOVEBUFF";
	public const string GM_CMD_REMOVEALLBUFF = "REMOVEALLBUFF";
}


[StructLayout(LayoutKind.Sequential, Pack = 1)]
public class RobotModuleErrorInfo
{
    /// <summary>
    /// robotId takes 4 bytes here, while the later layouts in this file hold robot IDs in a single
    /// byte.
    /// </summary>
    public Int32 robotId;  
    /// <summary>
    /// The embedded system_status_t is laid out inline, so its size shifts the offsets of every
    /// count byte after it.
    /// </summary>
    public system_status_t info;
    public byte armorNum;
    public byte smallShooterNum;
    public byte bigShooterNum;
    public byte rfidNum;
    public byte cameraTxNum;
    public byte ledbarNum;
    public byte uwbNum;
}

//游戏状态改变
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public class ServerSync
{
	public float passTime;
	public float leftTime;

    /// <summary>
    /// Exactly 2 TeamInfo entries and then 16 RobotSyncData entries are laid out inline after the
    /// two floats.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
    public TeamInfo[] teaminfo;

	[MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
	public RobotSyncData[] robotsSyncData;
}


[StructLayout(LayoutKind.Sequential, Pack = 1)]
public class ServerBaseSync
{
	[MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
	public RobotBaseDataSync[] robotsBaseSyncData;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public class ShowMessage
{
    public byte type;
    public byte color;

    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)]
    public byte[] msg;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public class HitNotify
{
    public byte robotId;
    public byte onHitType;
	public byte armorNumber;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public class first_blood
{
    public byte diedRobotID;
    public byte smoteRobotID;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public class OverLimitNotify
{
	public byte type;
	/// <summary>
	/// With Pack = 1 this float sits unaligned at offset 1, giving a 5-byte layout.
	/// </summary>
	public float value;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public class BuffNotify
{
	public byte excute;
	public byte buffid;
	public byte robotUserid;
}


[StructLayout(LayoutKind.Sequential, Pack = 1)]
public class ResultDataInfo
{
    public Int64 GameID;
    public byte gameOverReasonID;

    /// <summary>
    /// With GameID taking 8 bytes and the ID byte 1, gameOverReason starts at offset 9, and
    /// startTime follows at offset 521.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 512)]
    public byte[] gameOverReason;//512//定义比赛结束原因，如：血量优势，飞跃对方目的地

    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
    public byte[] startTime;//64//比赛开始时间yy//定义比赛开始的时间

    public Int32 durationTime;
    public byte gameOrder;//定义比赛内序号，可为空
    public byte total_round;
    /// <summary>
    /// Seven Int32 values take 28 bytes, indexed as the trailing comment describes.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 7)]
    public Int32[] records;//记录,7//for each stage，0 indicates remote base, 1-4 indicates energy arm 1-4, and [5] indicates base, [6] indicates total

    public byte winner;//定义获胜队伍，0/1(红/蓝)

    public Int32 ScoreRed;
    public Int32 ScoreBlue;
    public Int32 redCurrentHP;
    public Int32 blueCurrentHP;
    public Int32 redTotalHP;
    public Int32 blueTotalHP;
    public Int32 redWarning1;
    public Int32 redWarning2;
    public Int32 redWarning3;
    public Int32 blueWarning1;
    public Int32 blueWarning2;
    public Int32 blueWarning3;
	public Int32 redHits;
	public Int32 blueHits;
	/// <summary>
	/// Twenty RobotDataInfo entries follow redHits and blueHits inline, so this array closes the
	/// layout.
	/// </summary>
	[MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
    public RobotDataInfo[] RobotsInfo;
}


[StructLayout(LayoutKind.Sequential, Pack = 1)]
public class GameFinish
{
}


[StructLayout(LayoutKind.Sequential, Pack = 1)]
public class AddBulletNotify
{
    public Int32 MagazineUserId;        //发弹机编号
}



[StructLayout(LayoutKind.Sequential, Pack = 1)]
public class ServerLogNotify
{
    public byte colorID;    // 0：红方 1：蓝方
    /// <summary>
    /// A const is not an instance field, so it takes no space in the layout. The marshalled fields
    /// are colorID at offset 0, time at 1–4, the three Int32 values at 5–16 and log at offset 17,
    /// for 273 bytes.
    /// </summary>
    public const int size = 256;
	public float time;

    public Int32 logType;
    public Int32 subTypeId;
    public Int32 logmode;

    [MarshalAs(UnmanagedType.ByValArray, SizeConst = size)]
    public byte[] log;
}


[StructLayout(LayoutKind.Sequential, Pack = 1)]
public class SchoolNameTolog
{
    /// <summary>
    /// Reuses ServerLogNotify.size, so each school name is 256 bytes and the layout totals 512.
    /// Changing that constant resizes this class too.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = ServerLogNotify.size)]
    public byte[] schNameRed;

    [MarshalAs(UnmanagedType.ByValArray, SizeConst = ServerLogNotify.size)]
    public byte[] schNameBlue;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public class ServerMapSync
{
    public float yaw_offset;
    public byte anchor_mask;

	/// <summary>
	/// The float and mask byte take 5 bytes, then 16 RobotMapData entries follow inline.
	/// </summary>
	[MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
	public RobotMapData[] MapData;    
}


[StructLayout(LayoutKind.Sequential, Pack = 1)]
public class ServerUIMessage
{
	/// <summary>
	/// len is a 4-byte count placed before the 256-byte msg buffer.
	/// </summary>
	public Int32 len;

	[MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
	public byte[] msg;
}


[StructLayout(LayoutKind.Sequential, Pack = 1)]
public class ConfirmResendOrder
{
	/// <summary>
	/// Each 4-byte length sits directly before its own 256-byte buffer. As a result, order starts
	/// at offset 260, orderlen occupies 260–263 and order itself starts at 264, for 520 bytes in
	/// all.
	/// </summary>
	public Int32 msglen;
	[MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
	public byte[] msg;
	public Int32 orderlen;
	[MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
	public byte[] order;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public class GameResultUploadToGameSys
{
	public byte result;
}
