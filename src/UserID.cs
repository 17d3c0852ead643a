/// <summary>
/// Numeric user ids for the protocol, grouped in ranges: robots 0–20, environment elements 20–36,
/// clients 40–59, server and observer ids 60–67, 71–76, ground lights 81–92, simulators 101–122 and
/// broadcast groups 190–199. Several names share one value, so a switch over these ids cannot list
/// both as case labels. UserIDConvertor's static constructor fills a 100-slot table that maps these
/// ids to UserDef (a role type byte and an instance byte), and the lookups read that table.
/// SetRobotType may later overwrite robot slots. GetRobotUserID maps a type and instance back to an
/// id, and the simulator helpers shift robot ids by 100.
/// </summary>
public class UserID{
	public const int ROBOT0 = 0;
	public const int ROBOT1 = 1;
	public const int ROBOT2 = 2;
	public const int ROBOT3 = 3;
	public const int ROBOT4 = 4;
	public const int ROBOT5 = 5;
	public const int ROBOT6 = 6;
	public const int ROBOT7 = 7;
	public const int ROBOT8 = 8;
	public const int ROBOT9 = 9;
	public const int ROBOT10 = 10;
	public const int ROBOT11 = 11;
	public const int ROBOT12 = 12;
	public const int ROBOT13 = 13;
	public const int ROBOT14 = 14;
	public const int ROBOT15 = 15;
	public const int ROBOT16 = 16;
	public const int ROBOT17 = 17;
	public const int ROBOT18 = 18;
	public const int ROBOT19 = 19;
	public const int ROBOT20 = 20;

	/// <summary>
	/// Team-named robot ids reuse the numeric robot ids. Red robots are 1–7 with the base at 8, and
	/// blue robots are 11–17 with the base at 18, so each blue id is the matching red one plus 10.
	/// </summary>
	public const int ROBOT_RED1 = 1;
	public const int ROBOT_RED2 = 2;
	public const int ROBOT_RED3 = 3;
	public const int ROBOT_RED4 = 4;
	public const int ROBOT_RED5 = 5;
    public const int ROBOT_RED6 = 6;
    public const int ROBOT_RED7 = 7;

    /// <summary>
    /// Guard and airplane are aliases: ROBOT_REDGUARD equals ROBOT_RED7 and ROBOT_REDAIRPLANE
    /// equals ROBOT_RED6, and the blue pair below mirrors this.
    /// </summary>
    public const int ROBOT_REDGUARD = 7;
	public const int ROBOT_REDAIRPLANE = 6;
	public const int ROBOT_REDBASE = 8;

	public const int ROBOT_BLUE1 = 11;
	public const int ROBOT_BLUE2 = 12;
	public const int ROBOT_BLUE3 = 13;
	public const int ROBOT_BLUE4 = 14;
	public const int ROBOT_BLUE5 = 15;
	public const int ROBOT_BLUE6 = 16;
	public const int ROBOT_BLUE7 = 17;

    public const int ROBOT_BLUEGUARD = 17;
	public const int ROBOT_BLUEAIRPLANE = 16;
	public const int ROBOT_BLUEBASE = 18;

	/// <summary>
	/// ENV_NONE has the same value as ROBOT20, and ENV_END (36) comes right after the last supply
	/// id (35).
	/// </summary>
	public const int ENV_NONE = 20;
	public const int ENV_ISLAND = 21;
	public const int ENV_MAINBUFF1 = 22;
	public const int ENV_MAINBUFF2 = 23;
	public const int ENV_AIRPORT1 = 24;
	public const int ENV_AIRPORT2 = 25;
	public const int ENV_MAGZINE1 = 26;
	public const int ENV_MAGZINE2 = 27;
	public const int ENV_FIREPOINT1 = 28;
	public const int ENV_FIREPOINT2 = 29;
	public const int ENV_TIMECOUNT1 = 30;
	public const int ENV_TIMECOUNT2 = 31;
    public const int ENV_SUPPLY_RED1 = 32;
    public const int ENV_SUPPLY_RED2 = 33;
    public const int ENV_SUPPLY_BLUE1 = 34;
    public const int ENV_SUPPLY_BLUE2 = 35;
	public const int ENV_END = 36;

	public const int CLIENT0 = 40;
	public const int CLIENT1 = 41;
	public const int CLIENT2 = 42;
	public const int CLIENT3 = 43;
	public const int CLIENT4 = 44;
	public const int CLIENT5 = 45;
	public const int CLIENT6 = 46;
	public const int CLIENT7 = 47;
	public const int CLIENT8 = 48;
	public const int CLIENT9 = 49;
	public const int CLIENT10 = 50;
	public const int CLIENT11 = 51;
	public const int CLIENT12 = 52;
	public const int CLIENT13 = 53;
	public const int CLIENT14 = 54;
	public const int CLIENT15 = 55;
	public const int CLIENT16 = 56;
	public const int CLIENT17 = 57;
	public const int CLIENT18 = 58;
	public const int CLIENT19 = 59;

	/// <summary>
	/// Player client ids alias CLIENT1–CLIENT6 for red and CLIENT11–CLIENT16 for blue, keeping the
	/// same gap of 10 between the sides that robots use.
	/// </summary>
	public const int CLIENT_RED1 = 41;
	public const int CLIENT_RED2 = 42;
	public const int CLIENT_RED3 = 43;
	public const int CLIENT_RED4 = 44;
	public const int CLIENT_RED5 = 45;
	public const int CLIENT_RED6 = 46;

	public const int CLIENT_BLUE1 = 51;
	public const int CLIENT_BLUE2 = 52;
	public const int CLIENT_BLUE3 = 53;
	public const int CLIENT_BLUE4 = 54;
	public const int CLIENT_BLUE5 = 55;
	public const int CLIENT_BLUE6 = 56;

	//Client Player ID
	public const int CLIENT_INDEX_RED1 = 1;
	public const int CLIENT_INDEX_RED2 = 2;
	public const int CLIENT_INDEX_RED3 = 3;
	public const int CLIENT_INDEX_RED4 = 4;
	public const int CLIENT_INDEX_RED5 = 5;
	public const int CLIENT_INDEX_RED6 = 6;
	public const int CLIENT_INDEX_RED7 = 7;
	public const int CLIENT_INDEX_RED8 = 8;

	public const int CLIENT_INDEX_BLUE1 = 11;
	public const int CLIENT_INDEX_BLUE2 = 12;
	public const int CLIENT_INDEX_BLUE3 = 13;
	public const int CLIENT_INDEX_BLUE4 = 14;
	public const int CLIENT_INDEX_BLUE5 = 15;
	public const int CLIENT_INDEX_BLUE6 = 16;
	public const int CLIENT_INDEX_BLUE7 = 17;
	public const int CLIENT_INDEX_BLUE8 = 18;


	public const int ServerUI = 60;
	public const int ServerLog = 66;
	public const int ServerMap = 67;

	public const int ChallengeClient_Red = 61;
	public const int ChallengeClient_Blue = 62;

    /// <summary>
    /// OBALL has the same value as ServerLog (66).
    /// </summary>
    public const int OB0 = 63;
    public const int OB1 = 64;
    public const int OB2 = 65;
    public const int OBALL = 66;

    public const int MC1 = 71;
    public const int MC2 = 72;
    public const int MC3 = 73;
    public const int MC4 = 74;
    public const int MC5 = 75;
    public const int MC6 = 76;

    /// <summary>
    /// MAX_USER_ID (80) lies below the ground light, simulator and broadcast ids declared after it.
    /// </summary>
    public const int MAX_USER_ID = 80;

    //ENVIRONMENT
    public const int ENV_GROUNDLIGHTNONE = 81;
	public const int ENV_GROUNDLIGHT_RED_BRIDGE = 82;
	public const int ENV_GROUNDLIGHT_RED_GUANKOU = 83;
	public const int ENV_GROUNDLIGHT_RED_WASTEDLAND = 84;
	public const int ENV_GROUNDLIGHT_BLUE_BRIDGE = 85;
	public const int ENV_GROUNDLIGHT_BLUE_GUANKOU = 86;
	public const int ENV_GROUNDLIGHT_BLUE_WASTEDLAND = 87;
	public const int ENV_GROUNDLIGHTRECOVER1 = 88;
	public const int ENV_GROUNDLIGHTRECOVER2 = 89;
	public const int ENV_GROUNDLIGHTREBASE1 = 90;
	public const int ENV_GROUNDLIGHTREBASE2 = 91;

    public const int ENV_GROUNDLIGHTMAX = 92;

    //SIMULATOR
    public const int SIMULATOR_INDEX_RED1 = 101;
	/// <summary>
	/// Simulator ids are robot ids plus 100 on both sides, e.g. RED1 is 101 and BLUE1 is 111, and
	/// the conversion helpers below depend on that offset.
	/// </summary>
	public const int SIMULATOR_INDEX_RED2 = 102;
	public const int SIMULATOR_INDEX_RED3 = 103;
	public const int SIMULATOR_INDEX_RED4 = 104;
	public const int SIMULATOR_INDEX_RED5 = 105;
	public const int SIMULATOR_INDEX_RED6 = 106;
	public const int SIMULATOR_INDEX_RED7 = 107;
	public const int SIMULATOR_INDEX_RED8 = 108;
	public const int SIMULATOR_INDEX_RED9 = 109;
	public const int SIMULATOR_INDEX_RED10 = 110;
	public const int SIMULATOR_INDEX_BLUE1 = 111;
	public const int SIMULATOR_INDEX_BLUE2 = 112;
	public const int SIMULATOR_INDEX_BLUE3 = 113;
	public const int SIMULATOR_INDEX_BLUE4 = 114;
	public const int SIMULATOR_INDEX_BLUE5 = 115;
	public const int SIMULATOR_INDEX_BLUE6 = 116;
	public const int SIMULATOR_INDEX_BLUE7 = 117;
	public const int SIMULATOR_INDEX_BLUE8 = 118;
	public const int SIMULATOR_INDEX_BLUE9 = 119;
	public const int SIMULATOR_INDEX_BLUE10 = 120;
	public const int SIMULATOR_INDEX_OTHER_ALL = 121;
	public const int SIMULATOR_INDEX_ALL = 122;

	//BRADCAST ID>
	public const int GROUPID = 190;
	/// <summary>
	/// GROUPID (190) is the cut-off GetRobotTypeAndID uses: any id at or above it is treated as a
	/// broadcast and has no table entry.
	/// </summary>
	public const int ROBOTS_ALL = 191;
	public const int ROBOTS_RED_ALL = 192;
	public const int ROBOTS_BLUE_ALL = 193;
	public const int ENVS_ALL = 194;
	public const int CLIENTS_ALL = 195;
	public const int PLAYER_CLIENTS_ALL = 196;
	public const int PLAYER_CLIENTS_RED_ALL = 197;
	public const int PLAYER_CLIENTS_BLUE_ALL = 198;
	public const int SERVERUI_ALL = 199;

		
	
}

/// <summary>
/// Pairs a user id with the role type byte and instance byte that stand for it; the constructor
/// stores the three values as given.
/// </summary>
public class UserDef{
	public UserDef(int _userid,byte _type,byte _id){
		userid = _userid;
		type = _type;
		id = _id;
	}

	public int userid;
	public byte type;
	public byte id;
}

public static class UserIDConvertor{
	/// <summary>
	/// Indexed by user id. Slots that neither the static constructor nor SetRobotType set stay
	/// null, for example 0, 9, 10, 19, 20, 32–35, 36–81 and 92–99.
	/// </summary>
	static UserDef[] m_arr;
	static UserIDConvertor(){
		// Size 100 covers every id up to the ground lights (82–91), while simulator and broadcast
		// ids (100 and up) lie outside the table.
		m_arr = new UserDef[100];

		// Robot entries use the user id as the instance byte. Roles are not one per id: RED4 and
		// RED5 share Robot_RED1, RED6 takes Robot_RED5 and RED7 takes Robot_RED4.
		m_arr[UserID.ROBOT_RED1] = new UserDef(UserID.ROBOT_RED1,RoleDef.Robot_RED1,UserID.ROBOT_RED1);
		m_arr[UserID.ROBOT_RED2] = new UserDef(UserID.ROBOT_RED2,RoleDef.Robot_RED2,UserID.ROBOT_RED2);
		m_arr[UserID.ROBOT_RED3] = new UserDef(UserID.ROBOT_RED3,RoleDef.Robot_RED3,UserID.ROBOT_RED3);
		m_arr[UserID.ROBOT_RED4] = new UserDef(UserID.ROBOT_RED4,RoleDef.Robot_RED1,UserID.ROBOT_RED4);
		m_arr[UserID.ROBOT_RED5] = new UserDef(UserID.ROBOT_RED5,RoleDef.Robot_RED1,UserID.ROBOT_RED5);
		m_arr[UserID.ROBOT_RED6] = new UserDef(UserID.ROBOT_RED6,RoleDef.Robot_RED5,UserID.ROBOT_RED6);
		m_arr[UserID.ROBOT_RED7] = new UserDef(UserID.ROBOT_RED7,RoleDef.Robot_RED4,UserID.ROBOT_RED7);
		m_arr[UserID.ROBOT_REDBASE] = new UserDef(UserID.ROBOT_REDBASE,RoleDef.Robot_BASE,UserID.ROBOT_REDBASE);

		// Blue robots reuse the same Robot_RED* role constants as the red ones, so only the
		// instance byte (11–18) tells the sides apart.
		m_arr[UserID.ROBOT_BLUE1] = new UserDef(UserID.ROBOT_BLUE1,RoleDef.Robot_RED1,UserID.ROBOT_BLUE1);
		m_arr[UserID.ROBOT_BLUE2] = new UserDef(UserID.ROBOT_BLUE2,RoleDef.Robot_RED2,UserID.ROBOT_BLUE2);
		m_arr[UserID.ROBOT_BLUE3] = new UserDef(UserID.ROBOT_BLUE3,RoleDef.Robot_RED3,UserID.ROBOT_BLUE3);
		m_arr[UserID.ROBOT_BLUE4] = new UserDef(UserID.ROBOT_BLUE4,RoleDef.Robot_RED1,UserID.ROBOT_BLUE4);
		m_arr[UserID.ROBOT_BLUE5] = new UserDef(UserID.ROBOT_BLUE5,RoleDef.Robot_RED1,UserID.ROBOT_BLUE5);
		m_arr[UserID.ROBOT_BLUE6] = new UserDef(UserID.ROBOT_BLUE6,RoleDef.Robot_RED5,UserID.ROBOT_BLUE6);
		m_arr[UserID.ROBOT_BLUE7] = new UserDef(UserID.ROBOT_BLUE7,RoleDef.Robot_RED4,UserID.ROBOT_BLUE7);
		m_arr[UserID.ROBOT_BLUEBASE] = new UserDef(UserID.ROBOT_BLUEBASE,RoleDef.Robot_BASE,UserID.ROBOT_BLUEBASE);


		// Environment entries store a 1-based instance within their role, except the island, whose
		// instance is 0. GetRobotUserID reverses these as the role's first id plus the instance
		// minus one.
		m_arr[UserID.ENV_ISLAND] = new UserDef(UserID.ENV_ISLAND,RoleDef.Env_ISLAND,0);
		m_arr[UserID.ENV_MAINBUFF1] = new UserDef(UserID.ENV_MAINBUFF1,RoleDef.Env_MAINBUFF,1);
		m_arr[UserID.ENV_MAINBUFF2] = new UserDef(UserID.ENV_MAINBUFF2,RoleDef.Env_MAINBUFF,2);
		m_arr[UserID.ENV_AIRPORT1] = new UserDef(UserID.ENV_AIRPORT1,RoleDef.Env_AIRPORT,1);
		m_arr[UserID.ENV_AIRPORT2] = new UserDef(UserID.ENV_AIRPORT2,RoleDef.Env_AIRPORT,2);
		m_arr[UserID.ENV_MAGZINE1] = new UserDef(UserID.ENV_MAGZINE1,RoleDef.Env_MAG,1);
		m_arr[UserID.ENV_MAGZINE2] = new UserDef(UserID.ENV_MAGZINE2,RoleDef.Env_MAG,2);
		m_arr[UserID.ENV_FIREPOINT1] = new UserDef(UserID.ENV_FIREPOINT1,RoleDef.Env_FIREPOINT,1);
		m_arr[UserID.ENV_FIREPOINT2] = new UserDef(UserID.ENV_FIREPOINT2,RoleDef.Env_FIREPOINT,2);
		m_arr[UserID.ENV_TIMECOUNT1] = new UserDef(UserID.ENV_TIMECOUNT1,RoleDef.Env_TIM,1);
		m_arr[UserID.ENV_TIMECOUNT2] = new UserDef(UserID.ENV_TIMECOUNT2,RoleDef.Env_TIM,2);


		// All ground lights share one role and are numbered 1–10 in id order. GetRobotUserID has
		// no branch for this role, so the mapping only works one way.
		m_arr[UserID.ENV_GROUNDLIGHT_RED_BRIDGE] = new UserDef(UserID.ENV_GROUNDLIGHT_RED_BRIDGE,RoleDef.Env_GROUNDLIGHT,1);
		m_arr[UserID.ENV_GROUNDLIGHT_RED_GUANKOU] = new UserDef(UserID.ENV_GROUNDLIGHT_RED_GUANKOU,RoleDef.Env_GROUNDLIGHT,2);
		m_arr[UserID.ENV_GROUNDLIGHT_RED_WASTEDLAND] = new UserDef(UserID.ENV_GROUNDLIGHT_RED_WASTEDLAND,RoleDef.Env_GROUNDLIGHT,3);
		m_arr[UserID.ENV_GROUNDLIGHT_BLUE_BRIDGE] = new UserDef(UserID.ENV_GROUNDLIGHT_BLUE_BRIDGE,RoleDef.Env_GROUNDLIGHT,4);
		m_arr[UserID.ENV_GROUNDLIGHT_BLUE_GUANKOU] = new UserDef(UserID.ENV_GROUNDLIGHT_BLUE_GUANKOU,RoleDef.Env_GROUNDLIGHT,5);
		m_arr[UserID.ENV_GROUNDLIGHT_BLUE_WASTEDLAND] = new UserDef(UserID.ENV_GROUNDLIGHT_BLUE_WASTEDLAND,RoleDef.Env_GROUNDLIGHT,6);
		m_arr[UserID.ENV_GROUNDLIGHTRECOVER1] = new UserDef(UserID.ENV_GROUNDLIGHTRECOVER1,RoleDef.Env_GROUNDLIGHT,7);
		m_arr[UserID.ENV_GROUNDLIGHTRECOVER2] = new UserDef(UserID.ENV_GROUNDLIGHTRECOVER2,RoleDef.Env_GROUNDLIGHT,8);
		m_arr[UserID.ENV_GROUNDLIGHTREBASE1] = new UserDef(UserID.ENV_GROUNDLIGHTREBASE1,RoleDef.Env_GROUNDLIGHT,9);
		m_arr[UserID.ENV_GROUNDLIGHTREBASE2] = new UserDef(UserID.ENV_GROUNDLIGHTREBASE2,RoleDef.Env_GROUNDLIGHT,10);
	}

	/// <summary>
	/// Replaces a robot slot with a new entry whose instance is the id itself. Ids outside 0–20 are
	/// ignored without error, and the type is cut to a byte, so 300 is stored as 44.
	/// </summary>
	public static void SetRobotType(int _userid,int _type){
		if(_userid<0 || _userid>20)
			return;
		m_arr[_userid] = new UserDef(_userid,(byte)_type,(byte)_userid);
	}

	/// <summary>
	/// Writes 0xff to both outputs for broadcast ids (190 and up). Any other id must index a filled
	/// slot, because the table is read directly.
	/// </summary>
	public static void GetRobotTypeAndID(int _userid,ref byte _type,ref byte _id){
		if(_userid>=UserID.GROUPID){
			_type = 0xff;
			_id = 0xff;
			return;
		}

		_type = m_arr[_userid].type;
		_id = m_arr[_userid].id;
	}

	/// <summary>
	/// Returns only the instance byte of the slot, with no range or null check, so the id must
	/// index a filled slot.
	/// </summary>
	public static int GetRobotID(int _userid){
		return m_arr[_userid].id;
	}

	/// <summary>
	/// Reverses the table for an incoming type and instance pair. Robot roles, Client_MC and
	/// Robot_BASE return the instance itself. Environment roles add the instance to the role's
	/// first id, so Env_AIRPORT with instance 2 gives 24 + 2 - 1 = 25, which is ENV_AIRPORT2.
	/// </summary>
	public static int GetRobotUserID(byte _type,byte _id){
		if(_type == RoleDef.Robot_RED1
			||_type == RoleDef.Robot_RED2
			||_type == RoleDef.Robot_RED3
			||_type == RoleDef.Robot_RED4
			||_type == RoleDef.Robot_RED5
			||_type == RoleDef.Client_MC
			||_type == RoleDef.Robot_BASE){
			// Only instances 1–19 pass. Instance 0 and any instance of 20 or more return 0, the
			// same result that unmatched types get.
			if(_id>0 && _id<20)
				return _id;
			return 0;
		}else if(_type==RoleDef.Env_ISLAND){
			// The island's instance is ignored here, and its table entry stores 0.
			return UserID.ENV_ISLAND;
		}else if(_type==RoleDef.Env_MAINBUFF){
			// Instance 1 maps to ENV_MAINBUFF1 (22) and instance 2 to ENV_MAINBUFF2 (23). The
			// instance is not range-checked in this or the following branches.
			return UserID.ENV_MAINBUFF1 + _id -1;
		}else if(_type==RoleDef.Env_AIRPORT){
			return UserID.ENV_AIRPORT1 + _id -1;
		}else if(_type==RoleDef.Env_MAG){
			return UserID.ENV_MAGZINE1 + _id -1;
		}else if(_type==RoleDef.Env_TIM){
			return UserID.ENV_TIMECOUNT1 + _id -1;
		}else if(_type==RoleDef.Env_FIREPOINT){
			return UserID.ENV_FIREPOINT1 + _id -1;
		}
		// Ground lights and unknown types map to 0.
		return 0;
	}

	//通过robotid获得SimulatorID
	public static int GetSimulatorIdByRobotId(int _robotid){
		// Robot 3 gives 103 (SIMULATOR_INDEX_RED3) and blue robot 11 gives 111
		// (SIMULATOR_INDEX_BLUE1). The input is not checked.
		return _robotid+100;
	}


	/// <summary>
	/// 根据SimulatorID获得robot自身的ID
	/// </summary>
	/// <returns>The robot ID by simulator ID.</returns>
	/// <param name="_userid">Userid.</param>
	public static int GetRobotIdBySimulatorID(int _userid){
		// Reverses GetSimulatorIdByRobotId, so 115 gives 15. Ids below 100 come out negative.
		return _userid - 100;
	}

	/// <summary>
	/// Judges the own side with simulatorID
	/// </summary>
	/// <returns><c>true</c>, if own side red was judged, false otherwise.</returns>
	/// <param name="userid">Userid.</param>
	public static bool BelongToSimulatorTeamRed(int userid){
		// Only simulator ids 111–120 count as blue. Every other value, whether a simulator id or
		// not, returns true.
		if(userid >= UserID.SIMULATOR_INDEX_BLUE1 && userid <= UserID.SIMULATOR_INDEX_BLUE10)
			return false;
		return true;
	}
}
