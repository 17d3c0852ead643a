/// <summary>
/// The client's shared data: login, match state and what the HUD shows of every robot. Written by
/// the login and the referee server's messages, read by the widgets.
/// </summary>
public class ClientDataManager
{
    /// <summary>
    /// This instance is built during type initialization, and the field initializers below read
    /// ConfigManager.Instance. The first touch of this class therefore loads ClientConfig.json. If
    /// that read fails, the exception surfaces as a TypeInitializationException.
    /// </summary>
    public static readonly ClientDataManager Instance = new ClientDataManager();

    public int LoginStatus;
    public int studentLoginStatus;
    public byte ClientIndexID;
    public int ClientTeamID;
    public byte ClientUserID;
    public byte gunType;
    public bool setGunSight;
    /// <summary>
    /// These are value copies taken once at construction. Later changes to the ConfigManager fields
    /// are not seen here.
    /// </summary>
    public bool isRMClient = ConfigManager.Instance.isRMClient;
    public int IsRecordVideo = ConfigManager.Instance.IsRecordVideo;
    public bool IsSettingPanelOpening;
    public bool oldVideoIsPlaying;
    public int[] Version = new int[4];

    public int GameProgressStatus;
    public int GameCountDownTime;
    public int PrepareCountDownTime;
    public float GameLeftTime;
    public bool isPaused;
    public float MapYawOffset;
    public int totalRound;
    public int currentRound;
    public int ScoreRed;
    public int ScoreBlue;
    public int[] records = new int[7];
    public int[] result_records = new int[7];
    public ResultDataInfo ResultInfo;
    public byte GameOverReason;
    public byte WinTeamID;
    public int result_total_round;
    public long result_game_id;
    /// <summary>
    /// The two team entries are created up front, so readers never meet a null slot.
    /// </summary>
    public TeamInfoData[] teamInfos = { new TeamInfoData(), new TeamInfoData() };

    public AttackRuneStatus[] attackRuneStatus = new AttackRuneStatus[2];
    public SundryInfo sundryInfo;
    public SupplySync[] supplyStatus = new SupplySync[5];
    public float data1;
    public float data2;
    public float data3;
    public byte mask;

    public int current_country_code;
    public int current_freq;
    public int tx_connect;
    public int current_speed_rate;

    /// <summary>
    /// There are twenty slots, indexed by robot id 0 to 19.
    /// </summary>
    public RobotUIData[] robotsData = new RobotUIData[20];
    public RobotUIData rdata;

    ClientDataManager()
    {
        // Each slot's robotID is set to its own index, so robotsData[id].robotID equals id for
        // every id from 0 to 19.
        for (int i = 0; i < robotsData.Length; i++)
        {
            robotsData[i] = new RobotUIData { robotID = (byte)i };
        }
        // rdata starts at slot 0 until something else assigns it.
        rdata = robotsData[0];
    }
}
