/*
 * Declares a three-value message colour enum and two packed, sequential structs for robot map
 * position and robot status, laid out field after field with no padding between them.
 */
using System.Runtime.InteropServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Vectrosity;

#region 枚举
public enum MessageColor
{
	Yellow,
	Red,
	Green
};
#endregion

#region 数据类/结构体
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct RobotMapData
{
	public bool joinstate;
	public bool isAlive;
	public float x;
	public float y;
	public float yaw;
};
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct RobotDataInfo
{
	public int RobotID;
	public int RobotType;
	public int CurHP;
	public int MaxHP;
	public bool isConnected;
	public int deadReason;
	public int behitedVal;
};
#endregion
