/*
 * Gives each numeric message id a message type and a readable name, and converts between two sets
 * of command ids. ProtoDef keeps a fixed-size table that is filled as a side effect of its static
 * field initializers. Each public int field calls DefType, which writes the type into the table
 * and returns the id, so the field holds the id it registered. GetType then finds the type for an
 * incoming id. CommunicationUtility holds a dictionary for translating ids and sorts ids into
 * receiver classes. The two byte-layout classes at the end are registered in the table under ids
 * 139 and 129.
 */
using Google.Protobuf;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Xml.Serialization;
using SimulatorClientProto;
using UnityEngine;
/*
 *pb协议文件已共用，如有重复的定义，请于此处修改
 */
public static class ProtoDef
{
    /// <summary>
    /// Upper bound of the id table: only ids 0 through 999 can be stored or looked up. The highest
    /// id registered below is 408.
    /// </summary>
    public const int MAX_PROTOID = 1000;

    /// <summary>
    /// Has no initializer on purpose. The first DefType call creates it, so it exists before any
    /// field initializer writes to it, whatever the textual order.
    /// </summary>
    private static Type[] typeArr;

    /// <summary>
    /// Returns the type stored for the id. It returns null for negative ids, ids of 1000 or more,
    /// ids never registered (for example 5 or 150) and ids registered with null (such as 13, 15 or
    /// 31). A null result therefore cannot tell these cases apart. Reading typeArr here runs the
    /// static field initializers first, so the table is already filled.
    /// </summary>
    public static Type GetType(int id)
    {
        if (id >= 0 && id < MAX_PROTOID)
        {
            return typeArr[id];
        }
        return null;
    }

    /// <summary>
    /// Registers a type under an id and returns the id unchanged. This lets each static field both
    /// fill the table and hold its own id. A second registration for an id would overwrite the
    /// first, because initializers run in textual order.
    /// </summary>
    private static int DefType(int id, Type type)
    {
        // Lazy creation is needed because this method is called from field initializers. A
        // separate initializer on typeArr would only help if it ran before the first of them.
        if (typeArr == null)
        {
            typeArr = new Type[MAX_PROTOID];
        }
        // An id outside 0–999 throws IndexOutOfRangeException here. Only the stack trace is
        // logged, and the id is still returned, so the field gets a value that GetType will never
        // resolve.
        try
        {
            typeArr[id] = type;
        }
        catch (Exception ex)
        {
            Debug.Log(ex.StackTrace);
        }
        return id;
    }
    /// <summary>
    /// The first DefType call in text order, which creates the table. CommunicationByteData is
    /// registered under five ids (32, 33, 111, 112, 113), so the id, not the type, tells these
    /// messages apart.
    /// </summary>
    public static int ServerToExt = DefType(32, typeof(CommunicationByteData)); // pb数据
    public static int ExtToServer = DefType(33, typeof(CommunicationByteData)); // pb数据

    // simulator check proto type
    public static int ServerToClient = DefType(111, typeof(CommunicationByteData)); // pb数据
    public static int ClientToServer = DefType(112, typeof(CommunicationByteData)); // pb数据
    public static int StudentPCToClient = DefType(113, typeof(CommunicationByteData)); // pb数据

    // simulator to slave msg id
    public static int NotifyNetObjectsPoolReq = DefType(300, typeof(SimulatorClientProto.NotifyNetObjectsPoolReq));
    public static int NotifyNetObjectsPoolAck = DefType(301, typeof(SimulatorClientProto.NotifyNetObjectsPoolAck));
    public static int InstantiationReq = DefType(302, typeof(SimulatorClientProto.InstantiationReq));
    public static int InstantiationAck = DefType(303, typeof(SimulatorClientProto.InstantiationAck));
    public static int DestroyReq = DefType(304, typeof(SimulatorClientProto.DestroyReq));
    public static int DestroyAck = DefType(305, typeof(SimulatorClientProto.DestroyAck));
    public static int SyncProto = DefType(306, typeof(SimulatorClientProto.SyncProto));
    public static int SimulatorLoginReq = DefType(307, typeof(SimulatorClientProto.SimulatorLoginReq));
    public static int SimulatorLoginAck = DefType(308, typeof(SimulatorClientProto.SimulatorLoginAck));
    public static int SimulatorRpc = DefType(309, typeof(SimulatorClientProto.SimulatorRpc));
    public static int SerializeProto = DefType(310, typeof(SimulatorClientProto.SerializeProto));
    public static int MasterClientValidateAck = DefType(311, typeof(SimulatorClientProto.MasterClientValidateAck));
    public static int RemoteEvent = DefType(312, typeof(SimulatorClientProto.RemoteEvent));

    // simulator check proto type
    public static int LoginClientReq = DefType(101, typeof(ClientLoginReq)); // 机器人登录请求
    public static int LoginClientAck = DefType(102, typeof(ClientLoginAck)); // 机器人登录请求应答
    public static int GMCommand = DefType(103, typeof(GameMangerCommand)); // 裁判系统GM播报
    public static int CurGameProgressAck = DefType(104, typeof(CurrentProgress)); // 比赛进程
    public static int FirstSyncAck = DefType(105, typeof(FirstSync)); // 第一场同步
    public static int RobotStatusNotifiy = DefType(106, typeof(RobotStatusNotify)); // 机器人状态提示
    public static int TeamNameAndLogoAck = DefType(107, typeof(TeamNameAndLogos)); // 队伍名称图片
    public static int MapOffsetAck = DefType(108, typeof(MapAngleOffset)); // 地图角度偏移
    public static int ClientVersionQuery = DefType(109, typeof(ClientVersion)); // 版本信息查询
    /// <summary>
    /// ClientVersion is shared by query id 109 and reply id 110. Mapping a type back to an id is
    /// therefore ambiguous, and only the id-to-type lookup is defined.
    /// </summary>
    public static int ClientVersionAck = DefType(110, typeof(ClientVersion)); // 版本信息应答
    public static int ServerSyncAck = DefType(121, typeof(ServerSync)); // 同步
    public static int ChatAck = DefType(122, typeof(chat_message));
    public static int HitNotify = DefType(123, typeof(HitNotify));
    public static int FirstBlood = DefType(124, typeof(first_blood));
    public static int WarningAck = DefType(125, typeof(WarningNotify));
    public static int OverLimit = DefType(126, typeof(OverLimitNotify));
    public static int WeaponFire = DefType(127, typeof(WeaponFireNotify));
    public static int BuffNotify = DefType(128, typeof(BuffNotify));
    public static int RobotDeathNotify = DefType(129, typeof(RobotDeathNotify));
    public static int ResultDataAck = DefType(130, typeof(ResultDataInfo));
    public static int JudgeMessage = DefType(131, typeof(JudgeMessage));
    public static int GameFinish = DefType(132, typeof(GameFinish));
    public static int AddBulletNotify = DefType(133, typeof(AddBulletNotify));
    public static int RobotUpgradeNotify = DefType(134, typeof(RobotUpgradeNotify));
    public static int RobotResurgenceNotify = DefType(135, typeof(RobotResurgenceNotify));
    public static int BaseDefenceNotify = DefType(136, typeof(BaseDefenceNotify));

    public static int AirplaneStatusInfo = DefType(137, typeof(AirplaneStatusNotify));
    public static int AirplaneCtrlReq = DefType(138, typeof(AirplaneCtrlReq));
    public static int ClientHeatBeat = DefType(139, typeof(ClientHeatBeatData));
    public static int ShowMessage = DefType(140, typeof(ShowMessage));
    public static int TuchuanSpeed = DefType(141, typeof(vtm_speed_sync));
    public static int ServerBaseSyncAck = DefType(142, typeof(ServerBaseSync));
    public static int RuneSyncAck = DefType(143, typeof(AttackRuneStatusSyncData));
    public static int MagazineSyncAck = DefType(144, typeof(MagazineStatusSyncData));
    public static int FirePointSyncAck = DefType(145, typeof(FirePointStatusSyncData));
    public static int GameModeAck = DefType(146, typeof(GameModeSync));
    public static int RobotConnectStatus = DefType(147, typeof(RobotConnectStatusSync));
    public static int ClientStatus = DefType(148, typeof(ClientStatusSync));
    public static int AllClientStatus = DefType(149, typeof(AllClientStatusSync));
    public static int ICRAResultAck = DefType(151, typeof(ICRAResultSync));
    public static int ServerLogNotify = DefType(152, typeof(ServerLogNotify));
    public static int BaseRobotDevSyncAck = DefType(153, typeof(BaseRobotDevStatusSyncData));
    public static int ServerMapSync = DefType(154, typeof(ServerMapSync));
    public static int AmorLifeNotify = DefType(155, typeof(AmorLifeNotify));
    public static int GroundLightNotify = DefType(156, typeof(GroundLightStatusSyncData));
    public static int GameSysUploadResultNotify = DefType(157, typeof(GameResultUploadToGameSys));
    public static int UpdateSupplyDataSync = DefType(158, typeof(SupplySync));
    public static int SchoolNameToLog = DefType(159, typeof(SchoolNameTolog));
    public static int AILoginReq = DefType(161, typeof(AILoginReq));
    public static int AILogoutReq = DefType(162, typeof(AILogoutReq));
    public static int AICtrlReq = DefType(163, typeof(AICtrlReq));
    public static int AIDataSync = DefType(164, typeof(AIDataSync));
    public static int AIRoboEmer = DefType(165, typeof(AIRoboEmer));
    public static int TechRoboCtrlReq = DefType(166, typeof(TechRoboCtrlReq));
    public static int TechRoboEmer = DefType(167, typeof(TechRoboEmer));
    public static int TechStudentDataSync = DefType(168, typeof(TechStudentDataSyncToClient));
    public static int MessageToServerUI = DefType(169, typeof(ServerUIMessage));
    public static int ConfirmResendOrder = DefType(170, typeof(ConfirmResendOrder));

    // 2019年新规职业赛相关消息ID
    public static int RuneSync = DefType(205, typeof(RuneSync));
    public static int RuneControl = DefType(206, typeof(RuneControl));
    public static int RuneNotify = DefType(207, typeof(RuneNotify));
    public static int ElevatorSync = DefType(208, typeof(ElevatorSync));
    public static int ElevatorNotify = DefType(211, typeof(ElevatorNotify));
    public static int AirportSync = DefType(212, typeof(AirportSync));
    public static int SafetySync = DefType(215, typeof(SafetySync));
    public static int SyncRobotModuleErrorInfo = DefType(217, typeof(RobotModuleErrorInfo));
    public static int StieLightEffect = DefType(218, typeof(SiteLight_Ack_Report));

    public static int LightStatusNotify = DefType(219, typeof(Device_LightEffect_Commond));

    public static int TestTimeDelayClientData = DefType(220, typeof(TestTimeDelayClientData));
    public static int TestTimeDelayClientComplete = DefType(221, typeof(TestTimeDelayClientComplete));
    /// <summary>
    /// Shares TestTimeDelayClientData with id 220, so a message with this id decodes to the same
    /// type as the outgoing data message.
    /// </summary>
    public static int TestTimeDelayClientDataAck = DefType(222, typeof(TestTimeDelayClientData));
    public static int TestTimeDelayClientRecord = DefType(223, typeof(TestTimeDelayClientRecord));
    
    public static int SundryInfoSync = DefType(225, typeof(SundryInfo));

    public static int RFIDEffect = DefType(226, typeof(RFIDEffectSync));
    // simulator check proto type

    // 2019年职业赛相关协议 嵌入式
    public static int MagazineReq = DefType(51, typeof(tMagazineUpLinkData));
    public static int MagazineAck = DefType(52, typeof(tMagazineDownLinkData));
    public static int MagazineStatusReq = DefType(53, typeof(tMagazineUpStatus));
    public static int RobotOnBigAttackBuffRFIDReq = DefType(54, typeof(tRobotOnAttackRuneRFID));
    public static int BigAttackBuffReq = DefType(55, typeof(tMainBuffUpLinkData));//大神符上传消息
    public static int BigAttackBuffAck = DefType(56, typeof(tMainBuffDownLinkData));//大神符下发消息
    public static int TimeCountAck = DefType(57, typeof(tTimeCounterLinkData));//计时器的数据
    public static int BaseRobotDevReq = DefType(58, typeof(baseShellStatus));
    public static int BaseRobotDevAck = DefType(59, typeof(baseShellControl));
    public static int BigAttackBuffHitReq = DefType(60, typeof(AttackRuneHitReq));
    public static int BigAttackHeartBeat = DefType(61, typeof(HeartBeat));
    public static int GroundLightEffectBlockHouse = DefType(62, typeof(LightEffectBlockHouse));
    public static int BigAttackErrorCode = DefType(63, typeof(ErrorInfo));
    public static int GroundLightEffectRecoverPoint = DefType(64, typeof(LightEffectRecoverPoint));
    public static int GroundLightEffectBaseDevice = DefType(65, typeof(LightEffectBaseDevice));
    public static int GroundLightEffectHeartBeat = DefType(66, typeof(LightEffectHeartBeat));
    public static int SetSupplyStateReq = DefType(67, typeof(SetSupplyStateReq));
    public static int SupplyStateReport = DefType(68, typeof(SupplyReport));
    public static int SupplyReloadReq = DefType(69, typeof(SupplyReloadReq));
    public static int SupplyReloadAck = DefType(70, typeof(SupplyReloadAck));
    public static int SupplyFreedReq = DefType(71, typeof(SupplyFreedReq));
    public static int SupplyFreedAck = DefType(72, typeof(SupplyFreedAck));
    public static int SupplyExportReq = DefType(73, typeof(SupplyExportReq));
    public static int SupplyExportAck = DefType(74, typeof(SupplyExportAck));
    public static int SupplyClearScaleReq = DefType(75, typeof(SupplyClearScaleReq));
    public static int SupplyClearScaleAck = DefType(76, typeof(SupplyClearScaleAck));
    public static int AirPlaneParkingCtrlReq = DefType(80, typeof(AirPlaneParkingControl));
    public static int AirplaneParkingReq = DefType(81, typeof(AirplaneParkingStatus));
    public static int AirplaneParkingSet = DefType(82, typeof(AirplaneParkingAck));
    public static int AirplaneParkingInit = DefType(83, typeof(AirplaneParkingCalib));
    public static int AirplaneParkLedControl = DefType(84, typeof(AirPlaneParkLed));
    // 2019年职业赛相关协议 嵌入式

    // 能量机关协议
    public static int Energy2019StateReport = DefType(85, typeof(energy_state_upload_t));
    public static int Energy2019SetArmLight = DefType(86, typeof(energy_set_arm_light));
    public static int Energy2019SetArmRotate = DefType(87, typeof(energy_set_arm_rotate));
    public static int Energy2019ArmorHitUpload = DefType(88, typeof(energy_armor_hit_upload_t));

    public static int ElevatorReport = DefType(89, typeof(ElevatorReport));
    public static int ElevatorControl_All = DefType(90, typeof(ElevatorReq_ControlAll));
    public static int ElevatorControl_Single = DefType(91, typeof(ElevatorReq_ControlSingle));

    //安全岛
    public static int Safety_LiftControl = DefType(92, typeof(LiftControlReq));
    public static int Safety_LiftReport = DefType(93, typeof(LiftReport));
    public static int Safety_FlycatControl = DefType(94, typeof(FlycatControlReq));
    public static int Safety_FlycatReport = DefType(95, typeof(FlycatReport));
    public static int Safety_LiftAck = DefType(96, typeof(LiftAck));
    public static int Safety_FlycatAck = DefType(97, typeof(FlycatAck));
    // simulator check proto type
    public static int RobotLoginReq = DefType(1, typeof(RobotLoginReq)); // 机器人登录请求
    public static int RobotLoginAck = DefType(2, typeof(RobotLoginAck)); // 机器人登录请求返回
    public static int RobotStatusReq = DefType(3, typeof(pkg_robot_status_t)); // 机器人状态上传 红方
    public static int CustomDataReq = DefType(4, typeof(student_custom)); // 学生端自定义数据上传
    public static int WeaponFireReq = DefType(6, typeof(weapon_fire_event_t)); // 机器人开火消息
    public static int RobotDataSyncAck = DefType(7, typeof(robots_data_sync)); // 仿真服务器下发同步数据
    public static int RobotControlAck = DefType(8, typeof(CONTROL_CMD_T));
    public static int OnHitReq = DefType(9, typeof(on_hit_event_t));//robot 受到攻击
    public static int OrderServerReq = DefType(10, typeof(order_server_event_t)); //机器人向仿真服务器发送指令
    public static int RfidReq = DefType(11, typeof(RobotRfidData));//机器人RFID信息
    public static int ConfigTabAck = DefType(12, typeof(RobotInitCfgTab));//通知机器人需要配置的参数列表
    /// <summary>
    /// A null type marks an id whose message carries no payload type in this table. GetType(13)
    /// returns null, as an unknown id would.
    /// </summary>
    public static int ConfigTabReq = DefType(13, null);//上位机向服务器请求配置列表
    public static int QueryInfoResult = DefType(14, typeof(QueryRobotInfoResult));//服务器向机器人返回信息查询结果
    public static int QueryInfo = DefType(15, null);//机器人发送信息查询请求
    public static int TechRobotDeviceCtrlAck = DefType(16, typeof(TechSeverToDevice_t));//通知底盘机器人
    public static int TechRobotDeviceUploadReq = DefType(17, typeof(TechDeviceToServer_t));//底盘机器人向仿真服务器上传状态数据

    //通信延时测试
    public static int TestTimeDelayDownData = DefType(20, typeof(TestTimeDelayDownData));//下位机
    /// <summary>
    /// TestTimeDelayDownData is registered for ids 20, 21 and 22. In the same way,
    /// TestTimeDelayUpData serves both 25 and 27 below.
    /// </summary>
    public static int TestTimeDelayDownComplete = DefType(21, typeof(TestTimeDelayDownData));//下位机
    public static int TestTimeDelayDownDataAck = DefType(22, typeof(TestTimeDelayDownData));//上位机
    public static int TestTimeDelayDownRecord = DefType(23, typeof(TestTimeDelayDownRecord));//下位机
    public static int TestTimeDelayUpStart = DefType(24, typeof(TestTimeDelayUpStartAck));//上位机
    public static int TestTimeDelayUpData = DefType(25, typeof(TestTimeDelayUpData));//上位机
    public static int TestTimeDelayUpRecord = DefType(26, typeof(TestTimeDelayUpRecord));//下位机
    public static int TestTimeDelayUpDataAck = DefType(27, typeof(TestTimeDelayUpData));//下位机
    public static int RobotResultAck = DefType(28, typeof(RobotResultAck)); // 服务端往机器人发比分结果
    public static int RobotBuffAck = DefType(29, typeof(RobotBuffAck));//服务器往机器人发血条、子弹等数据
    public static int AmorLifeReq = DefType(30, typeof(AmorLife));//机器人发送装甲板血量，战败状态信息
    public static int BaseAmorRestart = DefType(31, null);//机器人重启请求

    public static int CMD_SYCN_TIME_REQUEST = DefType(34, null); // 请求校时
    public static int CMD_SYCN_TIME_INFO = DefType(35, typeof(syncTimeInfo)); // 校时下发
    public static int CMD_MoudleLifeReq = DefType(36, typeof(RobotMoudleLife));//机器人发送子模块血量信息

    //-------simulator------------
    public static int CMD_ID_QUERY_COUNTRY_CODE = DefType(401, typeof(COUNTRY_CODE_ACK));
    /// <summary>
    /// Ids 402, 404, 406, 407 and 408 register null, so in this group only 401, 403 and 405 resolve
    /// to a type.
    /// </summary>
    public static int CMD_ID_SET_COUNTRY_CODE = DefType(402, null);
    public static int CMD_ID_SET_FREQ_ID = DefType(403, typeof(DUSS_MB_CMD_HDVT_SET_CONFIG__INFO));
    public static int CMD_ID_QUERY_FREQ_ID = DefType(404, null);
    public static int CMD_ID_HEART_BEAT = DefType(405, typeof(VideoHeartBeat));
    public static int CMD_ID_RESTART = DefType(406, null);
    public static int CMD_ID_RECV_CUSTOM_DATA = DefType(407, null);
    public static int CMD_ID_SEND_CUSTOM_DATA = DefType(408, null);

    /// <summary>
    /// Plain constants, not registered in the id table. They hold death sub-state, robot type and
    /// game progress values that are compared against message fields.
    /// </summary>
    public static class RobotDeathSubState
    {
        public const int RDS_DEAD = 5;
        public const int RDS_FOULING = 8;
    }

    public static class RobotType
    {
        public const int ROBOT_INFANTRY = 1;
        public const int ROBOT_HERO = 2;
        public const int ROBOT_ENGINEER = 3;
    }

    public static class GameProgress
    {
        public const int GAME_READY = 1;
    }
}
public class CommunicationUtility
{
    /// <summary>
    /// Created on the first read of Instance. Until then it is null and the dictionary does not
    /// exist.
    /// </summary>
    private static CommunicationUtility m_ins;


    /// <summary>
    /// Maps an id in one range to its partner in another. Keys 41–47 go to 513–519 and 51–57 go to
    /// 529–535. Keys 257–263 and 273–279 go to 41–47 and 51–57. Any key not listed has no entry.
    /// </summary>
    private Dictionary<int, int> m_dic;

    /// <summary>
    /// Private, so the only way to get the dictionary is through Instance. Each key appears once; a
    /// repeated Add would throw ArgumentException during construction.
    /// </summary>
    private CommunicationUtility()
    {
        m_dic = new Dictionary<int, int>();
        // The first block adds 472 to keys 41–47 (41 + 472 = 513) and 478 to keys 51–57 (51 + 478
        // = 529). Applying the mapping twice carries a value all the way across, for example 257 →
        // 41 → 513. Values 513–535 are not keys, so the chain stops there.
        m_dic.Add(41, 513); // 云台自身角度
        m_dic.Add(42, 514); // 机器人点射命令
        m_dic.Add(43, 515); // 机器人连点射命令
        m_dic.Add(44, 516); // 机器人冲锋命令
        m_dic.Add(45, 517); // 兑换允许
        m_dic.Add(46, 518);
        m_dic.Add(47, 519); // 老兵
        m_dic.Add(51, 529); // 伤害命令
        m_dic.Add(52, 530); // 第一滴血命令
        m_dic.Add(53, 531); // 超限命令
        m_dic.Add(54, 532); // 进入加速状态
        m_dic.Add(55, 533); // 比赛总结果
        m_dic.Add(56, 534); // 比赛进程(联盟赛/能力挑战赛共用)
        m_dic.Add(57, 535); // 系统复位命令

        // 服务器与机器人
        m_dic.Add(257, 41);//机器人状态查询
        // Keys 257–263 go to 41–47 (257 - 216 = 41) and 273–279 to 51–57 (273 - 222 = 51). The
        // block 264–272 is not listed and yields -1.
        m_dic.Add(258, 42);//设置机器人状态
        m_dic.Add(259, 43);//点射开火
        m_dic.Add(260, 44);//连射开火
        m_dic.Add(261, 45);//冲锋状态
        m_dic.Add(262, 46);//兑弹允许与捡弹成功
        m_dic.Add(263, 47);
        m_dic.Add(273, 51);//受击命令
        m_dic.Add(274, 52);//，第一滴血，由第一个击杀对手的成功获得增益
        m_dic.Add(275, 53);//超功率警告命令
        m_dic.Add(276, 54);//进入加速状态
        m_dic.Add(277, 55);//比赛总结果
        m_dic.Add(278, 56);//比赛状态定时刷新
        m_dic.Add(279, 57);//系统复位命令
    }

    /// <summary>
    /// Builds the instance on first access and returns the same one afterwards. Both static methods
    /// below reach the dictionary only through this property.
    /// </summary>
    public static CommunicationUtility Instance
    {
        get
        {
            if (m_ins == null)
            {
                m_ins = new CommunicationUtility();
            }
            return m_ins;
        }
    }

    /// <summary>
    /// Sorts an id by fixed ranges: 1–17 returns 1, 257–279 returns 2, 513–535 returns 3, and
    /// anything else returns 255. The ranges do not line up with the dictionary.
    /// GetReceiverType(260) is 2, but its mapped value 44 falls in no range and gives 255. Ids
    /// 264–272 return 2 even though they have no dictionary entry.
    /// </summary>
    public static byte GetReceiverType(int id)
    {
        //请注意：可以根据实际的游戏对象进行修改
        if (id >= 1 && id <= 17)
        {
            return 1;
        }
        if (id >= 257 && id <= 279)
        {
            return 2;
        }
        if (id >= 513 && id <= 535)
        {

            return 3;
        }
        return 255;
    }

    /// <summary>
    /// Looks up the partner id and returns -1 when the id is not a key. Examples: 259 gives 43, 43
    /// gives 515, and 515 gives -1 because it is not a key.
    /// </summary>
    public static int TransfromCommunicationID(int id)
    {
        // Checking ContainsKey before the indexer avoids the KeyNotFoundException the indexer
        // would throw for an unknown id.
        if (Instance.m_dic.ContainsKey(id))
        {
            return Instance.m_dic[id];
        }
        return -1;
    }
}
#region 通信新增定义
/// <summary>
/// 客户端心跳
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public class ClientHeatBeatData
{
    /// <summary>
    /// With sequential layout and Pack = 1, the single byte is the whole marshalled body, one byte
    /// in size. This type is registered in ProtoDef under id 139.
    /// </summary>
    public byte clientid;   // 客户端id
}
/// <summary>
/// 机器人死亡通知
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public class RobotDeathNotify
{
    /// <summary>
    /// Fields are marshalled in declaration order with no padding: three bytes followed by the
    /// bool. This type is registered in ProtoDef under id 129.
    /// </summary>
    public byte robotid_death;        //死亡机器人分组
    public byte robotid_killer;       //击杀机器人分组
    public byte deathReason;            //死亡原因
    /// <summary>
    /// Without a MarshalAs attribute, a bool is marshalled as a four-byte Win32 BOOL, so
    /// Marshal.SizeOf for this class is 3 + 4 = 7 bytes, not 4.
    /// </summary>
    public bool bFirstBlood;           //是否是第一滴血
};
#endregion
