/// <summary>
/// Plain data holders for a match result: one record per robot with ID, type and current and
/// maximum HP, and the result record with team names, outcome, base HP, scores, robot records and
/// raw history bytes.
/// </summary>
public class RobotBaseInfo
{
    public int RobotID;
    public int RobotType;
    public int CurHP;
    public int MaxHP;
}

public class ResultData
{
    public string redSchoolName;
    public string blueSchoolName;
    public string redName;
    public string blueName;
    public byte gameOverReason;
    public byte gameOrder;
    public byte winner;
    public int hpRedBase;
    public int hpBlueBase;
    public int ScoreRed;
    public int ScoreBlue;
    public RobotBaseInfo[] RobotsInfo;
    public byte[] HistoryGameResInfo;
}
