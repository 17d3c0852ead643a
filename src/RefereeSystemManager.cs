using System;
using System.Collections.Generic;

/// <summary>
/// The robots' referee link: the robots on this client by robot id, the local one (mRobot), the
/// game progress, and the sending and receiving over the robot gate.
/// </summary>
public class RefereeSystemManager
{
    static RefereeSystemManager m_ins;

    public RefereeSystem mRobot;
    public Dictionary<int, RefereeSystem> robots = new Dictionary<int, RefereeSystem>();
    public int GameProgress;

    INotifier notifier;

    RefereeSystemManager()
    {
        notifier = new Notifier(ThreadPool.MainLoop);
        // The robot gate posts the referee's messages under their ids, all below 100.
        for (int id = 1; id < 100; id++)
        {
            notifier.AddEvent(id, new Action<RecvProtoEvent>(OnRefereeProto));
        }
    }

    public static RefereeSystemManager Instance
    {
        get
        {
            if (m_ins == null)
            {
                m_ins = new RefereeSystemManager();
            }
            return m_ins;
        }
    }

    /// <summary>
    /// Sends for the local robot, which the frame header names.
    /// </summary>
    public void SendProto(SendRefereeRobotProtoEvent ev)
    {
        ev.robot_id = mRobot.robotId;
        ev.robot_type = mRobot.robotType;
        ThreadPool.RMRobotGateLoop.PostEvent(ev);
    }

    public void SendProto(int protoid, object proto)
    {
        SendRefereeRobotProtoEvent ev = new SendRefereeRobotProtoEvent(protoid);
        ev.proto = proto;
        SendProto(ev);
    }

    void OnRefereeProto(RecvProtoEvent ev)
    {
        if (ev.id == ProtoDef.RobotDataSyncAck)
        {
            RefereeSystem robot;
            if (robots.TryGetValue(((ProtoV3Header)ev.header).robot.id, out robot) && robot != null)
            {
                robot.robotData.downRobotData = ((robots_data_sync)ev.proto).data;
            }
        }
        else if (ev.id == ProtoDef.TimeCountAck)
        {
            GameProgress = ((tTimeCounterLinkData)ev.proto).gameProgress;
        }

        if (mRobot == null)
        {
            return;
        }
        // Any message from the referee shows the link is up, so the robot does not log in again.
        mRobot.m_wifiOfflineTime = 0;
        if (ev.id == ProtoDef.RobotLoginAck)
        {
            mRobot.bConnected = true;
            mRobot.bHeartBeat = true;
        }
    }
}
