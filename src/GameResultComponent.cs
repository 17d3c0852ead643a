/*
 * When the game-result message arrives and game data recording is on, copies the ResultDataInfo
 * payload into a JsonGameEndData, commits it to memory as the end record, and then posts an event
 * asking for the recording to be saved to local disk. The handler is registered on a notifier
 * created in Start with the main loop, and that notifier is cleared in OnDestroy.
 */
using System.Linq;
using common;
using UnityEngine;

public class GameResultComponent : BaseRecordMono {
    Notifier notifier;
    public override void Start() {
        base.Start();
        notifier = new Notifier(ThreadPool.MainLoop);

        notifier.AddEvent(ProtoDef.ResultDataAck, OnResultDataInfo);
    }
    private void OnResultDataInfo(RecvProtoEvent ev) {
        if (!recordSys.IsRecordGameData) {
            return;
        }
        Debug.LogWarning("结算数据记录!");
        // The cast assumes every ResultDataAck event carries a ResultDataInfo; any other payload
        // type throws InvalidCastException here.
        ResultDataInfo data = (ResultDataInfo)ev.proto;
        JsonData.JsonGameEndData jsonData = new JsonData.JsonGameEndData();
        jsonData.time = (int)(recordSys.CurGameTime * 1000);
        jsonData.GameID = data.GameID;
        jsonData.gameOverReasonID = data.gameOverReasonID;
        // ToArray gives the record its own arrays, so later changes to the proto's collections
        // don't reach the committed data.
        jsonData.gameOverReason = data.gameOverReason.ToArray();
        jsonData.startTime = data.startTime.ToArray();
        jsonData.durationTime = data.durationTime;
        jsonData.gameOrder = data.gameOrder;
        jsonData.total_round = data.total_round;
        jsonData.records = data.records.ToArray();
        jsonData.winner = data.winner;
        jsonData.ScoreRed = data.ScoreRed;
        jsonData.ScoreBlue = data.ScoreBlue;
        jsonData.redCurrentHP = data.redCurrentHP;
        jsonData.blueCurrentHP = data.blueCurrentHP;
        jsonData.redTotalHP = data.redTotalHP;
        jsonData.blueTotalHP = data.blueTotalHP;
        jsonData.redWarning1 = data.redWarning1;
        jsonData.redWarning2 = data.redWarning2;
        jsonData.redWarning3 = data.redWarning3;
        jsonData.blueWarning1 = data.blueWarning1;
        jsonData.blueWarning2 = data.blueWarning2;
        jsonData.blueWarning3 = data.blueWarning3;
        jsonData.redHits = data.redHits;
        jsonData.blueHits = data.blueHits;
        jsonData.RobotsInfo = new JsonData.JsonRobotResoutData[20];
        // Exactly 20 robot slots are copied; data.RobotsInfo must have at least 20 entries or
        // indexing throws, and entries past the twentieth are not recorded.
        for(int i = 0; i < 20; ++i) {
            jsonData.RobotsInfo[i] = new JsonData.JsonRobotResoutData();
            jsonData.RobotsInfo[i].RobotID = data.RobotsInfo[i].RobotID;
            jsonData.RobotsInfo[i].RobotType = data.RobotsInfo[i].RobotType;
            jsonData.RobotsInfo[i].CurHP = data.RobotsInfo[i].CurHP;
            jsonData.RobotsInfo[i].MaxHP = data.RobotsInfo[i].MaxHP;
            jsonData.RobotsInfo[i].isConnected = data.RobotsInfo[i].isConnected;
            jsonData.RobotsInfo[i].deadReason = data.RobotsInfo[i].deadReason;
            jsonData.RobotsInfo[i].behitedVal = data.RobotsInfo[i].behitedVal;
        }
        // The end record is committed before the save event is posted, so it is already in memory
        // when any handler of that event runs.
        CommitToMemory(jsonData);
        RecordSaveToLoacalDiskEvent saveEvent = new RecordSaveToLoacalDiskEvent();
        notifier.PostEvent(ThreadPool.MainLoop, saveEvent);
    }

    public override void OnDestroy() {
        notifier.Clear();
        base.OnDestroy();
    }
}
