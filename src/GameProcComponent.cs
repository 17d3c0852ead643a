/*
 * Periodically records match timing while recording is on: every fixSavTime seconds of frame time
 * it commits a JsonGameTimeData holding recorded, elapsed and remaining time in integer
 * milliseconds.
 */
using UnityEngine;

public class TeamInfoData {
    public int team_id;
    public string team_name;
    public string team_draw;
    public string emblem;
    public string college_name;
    public string college_logo;
    public int score;
    public int totalHP;
    public int totalHurt;
    public int currentHP;
    public int warning1Count;
    public int warning2Count;
    public int warning3Count;
}

public class GameProcComponent : BaseRecordMono {
    private float time = 0f;
    public override void Start() {
        base.Start();
    }
    public override void Update() {
        base.Update();
        if (!bRecord) {
            return;
        }
        time += Time.deltaTime;
        if (time >= fixSavTime) {
            // Subtracting keeps the overshoot: with fixSavTime 0.5 and time 0.52, 0.02 is left, so
            // saves don't drift; one long frame still saves only once.
            time -= fixSavTime;
            PackAndSavePerFram();
        }
    }
    public override void OnDestroy() {
        base.OnDestroy();
    }
    //打包并保存
    public void PackAndSavePerFram() {
        JsonData.JsonGameTimeData data = new JsonData.JsonGameTimeData();
        data.time = (int)(recordSys.CurGameTime * 1000);
        // Elapsed time is 420 minus GameLeftTime: with 300.5 s left, passtime is 119500 and
        // lefttime is 300500.
        data.passtime = (int)((420d - ClientDataManager.Instance.GameLeftTime) * 1000);
        data.lefttime = (int)(ClientDataManager.Instance.GameLeftTime * 1000);
        CommitToMemory(data);
    }
}
