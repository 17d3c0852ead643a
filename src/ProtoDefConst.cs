/// <summary>
/// Compile-time constants shared across the program: a multicast group address and port, the
/// peripheral port, warning and robot-offline limits, ground and client map extents, three time
/// limits, and the ids for the server and for all receivers.
/// </summary>
public class ProtoDefConst{

	public const string MULTICAST_GROUP_ADDRESS = "239.255.43.22";
	public const int MULTICAST_GROUP_PORT = 53628;
	//local port used for receiving and remote port for sending
	public const int PERIPHERAL_REMOTE_PORT = 6000;
	public const int PERIPHERAL_LOCAL_PORT = PERIPHERAL_REMOTE_PORT;
	public const int WARNING_THRESHOLD = 2;
	public const int ROBOT_OFFLINE_LIMIT = 5;

	public const float GROUND_MAX_X = 2800;
	public const float GROUND_MAX_Y = 1500;

	public const float CLIENT_MAP_RANGE_X = 335;
	public const float CLIENT_MAP_RANGE_Y = 179;

	public const int TIME_LIMIT_ERR_HANDLE = 120;
	public const int TIME_LIMIT_PREPARE = 180;
	public const int TIME_LIMIT_MAX_RACE = 420;

	public const int SERVER_ID = 128;
	public const int ALL_RECEIVER = 255;
}
