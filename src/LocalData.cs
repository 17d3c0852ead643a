/*
 * Packet classes derive from ReflectData, whose constructor uses reflection to collect public
 * fields marked SyncVarAttribute or ClientVarAttribute, each paired with its attribute instance.
 * Serialize turns only the client-marked fields into a JSON object of name-to-string pairs. It
 * sends a field either when its value changes or on a timer driven by Unity's Time.deltaTime, so
 * it is meant to be called once per frame. Deserialize and SetDataBunlde parse such a JSON object
 * and write values back into marked fields of either kind, converting each string by the field's
 * type. GetDataBunlde dumps every marked field at once.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using Newtonsoft.Json;
using UnityEngine;

//数据包基类
public abstract class ReflectData
{
    //需要同步数据的字段信息类
    public List<SyncInfo> synclist = new List<SyncInfo>();
    //需要客户端发送的字段信息类
    public List<ClientInfo> clientList = new List<ClientInfo>();

    //反射全局工作类型
    static Dictionary<string, int> cs;

    //需要发送转换为通讯数据的字典
    Dictionary<string, string> m_sdic = new Dictionary<string, string>();
    //反序列化接收到的通讯字典
    Dictionary<string, string> m_ddic = new Dictionary<string, string>();

    /// <summary>
    /// Runs during every subclass construction, after the subclass's field initializers but before
    /// its constructor body, so the values captured below are the declared initial values. Only
    /// public fields are scanned, and a field carrying both attributes lands in both lists.
    /// </summary>
    public ReflectData()
    {
        //获取自身程序集类型
        Type type = this.GetType();
        //获取所有的字段
        FieldInfo[] fields = type.GetFields();
        for (int i = 0; i < fields.Length; i++)
        {
            //遍历每一个字段的特性
            foreach (Attribute attr in Attribute.GetCustomAttributes(fields[i]))
            {
                //同步数据的
                if (attr.GetType() == typeof(SyncVarAttribute))
                {
                    // Reached only on an exact type match, so a class derived from
                    // SyncVarAttribute would not be recognised.
                    SyncVarAttribute svr = (SyncVarAttribute)attr;
                    //拿到最新的初始值，非常重要
                    svr.obj = fields[i].GetValue(this);
                    // The attribute instance stored here holds this object's last-sent value and
                    // timer. Change detection in Serialize therefore starts from the initial
                    // value, and a field still at that value sends nothing in trigger mode.
                    synclist.Add(new SyncInfo(fields[i], svr));
                }
                //客户端主动发送的
                else if (attr.GetType() == typeof(ClientVarAttribute))
                {
                    ClientVarAttribute svr = (ClientVarAttribute)attr;
                    //拿到最新的初始值，非常重要
                    svr.obj = fields[i].GetValue(this);
                    clientList.Add(new ClientInfo(fields[i], svr));
                }
            }
        }
    }

    //根据不同的类型转换
    static object GetObject(FieldInfo field, string value)
    {
        // Dispatches on the lower-cased CLR type name: a float field has Type.Name "Single", which
        // becomes "single". Any type not listed falls through and gets the raw string unchanged.
        switch (field.FieldType.Name.ToLower())
        {
            case "char":
                return Convert.ToChar(value);
            case "byte":
                return Convert.ToByte(value);
            case "int16":
                return Convert.ToInt16(value);
            case "int32":
                return Convert.ToInt32(value);
            case "int64":
                return Convert.ToInt64(value);
            case "string":
                return Convert.ToString(value);
            case "boolean":
                return Convert.ToBoolean(value);
            case "single":
                // Invariant culture matches the formatting in Serialize and GetDataBunlde, so
                // "1.5" round-trips even where the local decimal separator is a comma.
                return Convert.ToSingle(value, CultureInfo.InvariantCulture);
            case "double":
                return Convert.ToDouble(value, CultureInfo.InvariantCulture);
            default:
                return value;
        }
    }

    //按名字查找参与同步的字段,非同步字段返回null
    FieldInfo GetSyncField(string name)
    {
        // Sync fields are searched before client fields, and the first field whose name matches
        // exactly, case-sensitively, is returned.
        for (int i = 0; i < synclist.Count; i++)
        {
            if (synclist[i].field.Name == name) return synclist[i].field;
        }
        for (int i = 0; i < clientList.Count; i++)
        {
            if (clientList[i].field.Name == name) return clientList[i].field;
        }
        return null;
    }

    //序列化反射数据类型
    public string Serialize()
    {
        //处理需要客户端发送的数据(针对触发和每帧发送两种模式)
        for (int i = 0; i < clientList.Count; i++)
        {
            // Only client-marked fields are considered here; sync-marked fields leave the object
            // only through GetDataBunlde.
            ClientVarAttribute t = clientList[i].attr;

            var value = clientList[i].field.GetValue(this);
            //触发模式
            if (t.triggerMode)
            {
                // Trigger mode: object.Equals compares the boxed values, so a float that stays at
                // 1 sends nothing. Any change is sent once and becomes the new baseline.
                if (!object.Equals(t.obj, value))
                {
                    t.obj = value;
                    m_sdic.Add(clientList[i].field.Name, Convert.ToString(value, CultureInfo.InvariantCulture));
                }
            }
            //每帧发送的
            else
            {
                // Interval mode: with interval 0.033 s at about 60 fps (deltaTime ≈ 0.0167), the
                // timer passes 0.033 every second frame. Subtracting instead of zeroing keeps the
                // leftover time, and at most one send happens per call.
                t.time += Time.deltaTime;

                if (t.time >= t.interval)
                {
                    t.time -= t.interval;
                    // The value is read again and sent whether or not it changed since the last
                    // send.
                    m_sdic.Add(clientList[i].field.Name, Convert.ToString(clientList[i].field.GetValue(this), CultureInfo.InvariantCulture));
                }
            }
        }

        // Null, not an empty JSON object, tells the caller that nothing was due this call.
        string strjson = null;
        if (m_sdic.Count > 0)
        {
            strjson = JsonConvert.SerializeObject(m_sdic);
        }
        // The buffer is a field reused across calls, so it must be emptied here or the next call's
        // Add would hit duplicate keys.
        m_sdic.Clear();
        return strjson;
    }

    //反序列化收到的数据
    public void Deserialize(string strjson)
    {
        // m_ddic is replaced with the parsed dictionary, and keys that name no marked field are
        // skipped. Values go into the fields only; each attribute's stored last value is left
        // unchanged.
        m_ddic = JsonConvert.DeserializeObject<Dictionary<string, string>>(strjson);
        foreach (var kv in m_ddic)
        {
            //根据类型转换并设置
            FieldInfo tempf = GetSyncField(kv.Key);
            if (tempf == null) continue;
            tempf.SetValue(this, GetObject(tempf, kv.Value));
        }
        m_ddic.Clear();
    }

    //当作数据集合发送
    public string GetDataBunlde()
    {
        // Builds a full snapshot of every marked field regardless of trigger or timer state,
        // without touching any attribute's timer or last value. Returns null for a class with no
        // marked fields.
        Dictionary<string, string> dic = new Dictionary<string, string>();
        for (int i = 0; i < synclist.Count; i++)
        {
            dic.Add(synclist[i].field.Name, Convert.ToString(synclist[i].field.GetValue(this), CultureInfo.InvariantCulture));
        }
        for (int i = 0; i < clientList.Count; i++)
        {
            dic.Add(clientList[i].field.Name, Convert.ToString(clientList[i].field.GetValue(this), CultureInfo.InvariantCulture));
        }
        if (dic.Count == 0) return null;
        return JsonConvert.SerializeObject(dic);
    }

    //接收json数据并设置
    public void SetDataBunlde(string strJson)
    {
        // Uses the same lookup and conversion as Deserialize but with a local dictionary, so
        // m_ddic is untouched.
        Dictionary<string, string> dic = JsonConvert.DeserializeObject<Dictionary<string, string>>(strJson);
        foreach (var item in dic)
        {
            FieldInfo tempf = GetSyncField(item.Key);
            if (tempf == null) continue;
            tempf.SetValue(this, GetObject(tempf, item.Value));
        }
    }
}

//rpc 特性
public class RMRpcAttribute : Attribute
{
    /// <summary>
    /// Marker attribute with no data of its own.
    /// </summary>
    public RMRpcAttribute()
    {
    }
}

//rpc协议信息
public class RMRpcInfo
{
    /// <summary>
    /// Bundles a reflected method with the object stored alongside it and its marker attribute.
    /// </summary>
    public MethodInfo method;
    public object behaviour;
    public RMRpcAttribute attr;
    public RMRpcInfo(MethodInfo _method, object _behaviour, RMRpcAttribute _attr)
    {
        method = _method;
        behaviour = _behaviour;
        attr = _attr;
    }
}

//需要同步的数据标志特性
//_interval为发送间隔(毫秒)
public class SyncVarAttribute : Attribute
{
    /// <summary>
    /// Held in seconds, converted from the constructor's milliseconds.
    /// </summary>
    public float interval = 0;
    public float time = 0;//计时器
    public bool triggerMode = false;
    public object obj;
    /// <summary>
    /// The default of 100 ms gives an interval of 0.1. Zero, or any negative value clamped to zero,
    /// switches to trigger mode, where only value changes are sent.
    /// </summary>
    public SyncVarAttribute(int _interval = 100)
    {
        if (_interval < 0)
        {
            _interval = 0;
        }
        if (_interval == 0)
        {
            //触发模式
            triggerMode = true;
        }
        //时间转换为s
        interval = _interval / 1000f;
    }
}


//需要客户端发送的数据标志特性
public class ClientVarAttribute : Attribute
{
    public float interval = 0;
    public float time = 0;//计时器
    public bool triggerMode = false;
    public object obj;
    /// <summary>
    /// Same conversion as SyncVarAttribute but with a 33 ms default, giving 0.033 s, or about 30
    /// sends per second in Serialize.
    /// </summary>
    public ClientVarAttribute(int _interval = 33)
    {
        if (_interval < 0)
        {
            _interval = 0;
        }
        if (_interval == 0)
        {
            //触发模式
            triggerMode = true;
        }
        //时间转换为s
        interval = _interval / 1000f;
    }
}

//同步数据标识信息
public class SyncInfo
{
    //自身数据字段
    public FieldInfo field;
    //特性
    public SyncVarAttribute attr;
    //构造
    public SyncInfo(FieldInfo _field, SyncVarAttribute _attr)
    {
        // Pairs a reflected field with the attribute instance that carries its per-object state.
        field = _field;
        attr = _attr;
    }

}

//客户端数据标识信息
public class ClientInfo
{
    //自身数据字段
    public FieldInfo field;
    //特性
    public ClientVarAttribute attr;
    //构造
    public ClientInfo(FieldInfo _field, ClientVarAttribute _attr)
    {
        field = _field;
        attr = _attr;
    }
}

///------------------------------
///具体的数据包
///------------------------------
///

public class RobotNetData : ReflectData
{
    //测试用的变量
    [ClientVarAttribute(33)]
    public float x;
    /// <summary>
    /// Like x, every field in this packet uses the 33 ms interval, so each one is sent about 30
    /// times per second whether or not it changed.
    /// </summary>
    [ClientVarAttribute(33)]
    public float y;
    [ClientVarAttribute(33)]
    public float z;

    [ClientVarAttribute(33)]
    public float rx;
    [ClientVarAttribute(33)]
    public float ry;
    [ClientVarAttribute(33)]
    public float rz;
    [ClientVarAttribute(33)]
    public float rw;

    //云台 pitch
    [ClientVarAttribute(33)]
    public float gPitchPosX;
    [ClientVarAttribute(33)]
    public float gPitchPosY;
    [ClientVarAttribute(33)]
    public float gPitchPosZ;
    [ClientVarAttribute(33)]
    public float gPitchRotX;
    [ClientVarAttribute(33)]
    public float gPitchRotY;
    [ClientVarAttribute(33)]
    public float gPitchRotZ;
    [ClientVarAttribute(33)]
    public float gPitchRotW;

    //云台 yaw
    [ClientVarAttribute(33)]
    public float gYawPosX;
    [ClientVarAttribute(33)]
    public float gYawPosY;
    [ClientVarAttribute(33)]
    public float gYawPosZ;
    [ClientVarAttribute(33)]
    public float gYawRotX;
    [ClientVarAttribute(33)]
    public float gYawRotY;
    [ClientVarAttribute(33)]
    public float gYawRotZ;
    [ClientVarAttribute(33)]
    public float gYawRotW;

    //炮管 
    [ClientVarAttribute(33)]
    public float brx;
    [ClientVarAttribute(33)]
    public float bry;
    [ClientVarAttribute(33)]
    public float brz;
    [ClientVarAttribute(33)]
    public float brw;

    //机器人位置旋转
    [ClientVarAttribute(33)]
    public float robotx;
    [ClientVarAttribute(33)]
    public float roboty;
    [ClientVarAttribute(33)]
    public float robotz;
    [ClientVarAttribute(33)]
    public float robotRotx;
    [ClientVarAttribute(33)]
    public float robotRoty;
    [ClientVarAttribute(33)]
    public float robotRotz;
    [ClientVarAttribute(33)]
    public float robotRotw;
    //血量
    [ClientVarAttribute(33)]
    public int curhp;
    /// <summary>
    /// Int fields map to the "int32" branch of GetObject when received.
    /// </summary>
    [ClientVarAttribute(33)]
    public int maxhp;
    //轮子
    [ClientVarAttribute(33)]
    public float wheelOffsetFL;
    [ClientVarAttribute(33)]
    public float wheelOffsetFR;
    [ClientVarAttribute(33)]
    public float wheelOffsetBL;
    [ClientVarAttribute(33)]
    public float wheelOffsetBR;
}

/// <summary>
/// Has no marked fields, so both lists stay empty, Serialize and GetDataBunlde return null, and
/// every incoming key is skipped.
/// </summary>
public class BulletNetData : ReflectData
{

}

/// <summary>
/// Every field here is sync-marked, so Serialize never sends them. They leave through GetDataBunlde
/// and are written by Deserialize or SetDataBunlde through the int16, byte and single branches of
/// GetObject.
/// </summary>
public class RuneNetData : ReflectData
{
    //能量机关控制模式
    [SyncVarAttribute(0)]
    public Int16 ctl_mode;
    //转速
    [SyncVarAttribute(0)]
    public Int16 rotate_speed;
    //角度
    [SyncVarAttribute(0)]
    public Int16 pos_deg;
    //五个灯状态
    [SyncVarAttribute(0)]
    public byte arm0_light;
    [SyncVarAttribute(0)]
    public byte arm1_light;
    [SyncVarAttribute(0)]
    public byte arm2_light;
    [SyncVarAttribute(0)]
    public byte arm3_light;
    [SyncVarAttribute(0)]
    public byte arm4_light;

    //右前方机关绕X轴旋转角度(负值为向上)
    [SyncVarAttribute(100)]
    public float xRotationAngle;
}

public class SupplyNetData : ReflectData
{
    //总弹丸数量
    [SyncVarAttribute(0)]
    public byte totalBoxNum;
    //可更换箱数
    [SyncVarAttribute(0)]
    public byte reloadEnable;
    //弹丸剩余数量
    [SyncVarAttribute(0)]
    public byte freedBoxNum;
    //落弹口状态
    [SyncVarAttribute(0)]
    public byte exportState;
}

public class BaseStationNetData : ReflectData
{
    //基地状态
    [SyncVarAttribute(0)]
    public byte baseStatus;
    /// <summary>
    /// A float among byte fields, parsed from received text with invariant culture.
    /// </summary>
    [SyncVarAttribute(0)]
    public float baseHpPercent;
}

public class ElevatorNetData : ReflectData
{
    [SyncVarAttribute(0)]
    public byte elevator_0;
    [SyncVarAttribute(0)]
    public byte elevator_1;
    [SyncVarAttribute(0)]
    public byte elevator_2;
    [SyncVarAttribute(0)]
    public byte elevator_3;
    [SyncVarAttribute(0)]
    public byte elevator_4;
    [SyncVarAttribute(0)]
    public byte elevator_5;
    [SyncVarAttribute(0)]
    public byte elevator_6;
    [SyncVarAttribute(0)]
    public byte elevator_7;
    [SyncVarAttribute(0)]
    public byte elevator_8;
}

//龙门上的弹仓盖
public class CaissonNetData : ReflectData
{
    /// <summary>
    /// Client-marked like RobotNetData, so Serialize sends these seven floats every 33 ms.
    /// </summary>
    [ClientVarAttribute(33)]
    public float cassion_position_x;
    [ClientVarAttribute(33)]
    public float cassion_position_y;
    [ClientVarAttribute(33)]
    public float cassion_position_z;

    [ClientVarAttribute(33)]
    public float rx;
    [ClientVarAttribute(33)]
    public float ry;
    [ClientVarAttribute(33)]
    public float rz;
    [ClientVarAttribute(33)]
    public float rw;
}
