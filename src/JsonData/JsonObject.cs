/*
 * Declares the JSON record shapes used for recorded game data, serialized with Json.NET. Every
 * class marked MemberSerialization.OptIn serializes only members tagged [JsonProperty], so a new
 * property stays out of the output until it is tagged. A GameData root holds a list of
 * GameDataPerFrame, each with an index, a time and a list of JsonSingleData entries made of an
 * integer type, a time and a string content. JsonDataTypeDic assigns an integer code to each
 * concrete record class, drawing on RobotType for robots and SingleGameObjectType for the rest.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using common;

namespace JsonData {
    /// <summary>
    /// Only x and y are stored and serialized; the z argument is accepted but not kept. With no
    /// parameterless constructor, Json.NET deserializes through this constructor, matching JSON
    /// keys to parameter names, so z is passed as 0.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class Json2DPoint {
        public Json2DPoint(float x, float y, float z) {
            this.x = x;
            this.y = y;
        }
        [JsonProperty]
        public float x {
            get;set;
        }
        [JsonProperty]
        public float y {
            get;set;
        }
    }

    [JsonObject(MemberSerialization.OptIn)]
    public class Json4DPoint {
        public Json4DPoint(float x, float y, float z, float w) {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }
        [JsonProperty]
        public float x {
            get; set;
        }
        [JsonProperty]
        public float y {
            get; set;
        }
        [JsonProperty]
        public float z {
            get; set;
        }
        [JsonProperty]
        public float w {
            get; set;
        }
    }

    /// <summary>
    /// The static constructor runs once, before first use, and registers twelve classes; Add throws
    /// on a repeated key, so each class can be listed only once. Lookups are by exact runtime type:
    /// JsonRobotBaseClassData, JsonBuffData, JsonSingleData and the point classes have no entry,
    /// and dic[type] for them throws KeyNotFoundException. The codes come from two enums and are
    /// not checked for overlap.
    /// </summary>
    public static class JsonDataTypeDic {
        public static Dictionary<System.Type, int> dic;
        static JsonDataTypeDic() {
            Dictionary<System.Type, int> types = new Dictionary<System.Type, int>();
            types.Add(typeof(JsonStandardRobotData), (int)RobotType.STANDARD);
            types.Add(typeof(JsonHeroRobotData), (int)RobotType.HERO);
            types.Add(typeof(JsonEngineerRobotData), (int)RobotType.ENGINEER);
            types.Add(typeof(JsonSentryRobotData), (int)RobotType.SENTRY);
            types.Add(typeof(JsonAerialRobotData), (int)RobotType.AERIAL);
            types.Add(typeof(JsonStrongholdRobotData), (int)RobotType.STRONGHOLD);
            types.Add(typeof(SceneData.JsonBombMechanismData), (int)SingleGameObjectType.BombMechanism);
            types.Add(typeof(SceneData.JsonDafuData), (int)SingleGameObjectType.Dafu);
            types.Add(typeof(JsonBulletData), (int)SingleGameObjectType.Bullet);
            types.Add(typeof(JsonGameStepData), (int)SingleGameObjectType.GameState);
            types.Add(typeof(JsonGameTimeData), (int)SingleGameObjectType.TimeStamp);
            types.Add(typeof(JsonGameEndData), (int)SingleGameObjectType.EndGame);
            dic = types;
        }
    }

    [JsonObject(MemberSerialization.OptIn)]
    public class JsonBulletData{
        public JsonBulletData() {
            
        }

        [JsonProperty]
        public int time {
            get; set;
        }

        [JsonProperty]
        public int id {
            get; set;
        }

        [JsonProperty]
        public Json3DPoint position {
            get; set;
        }

        [JsonProperty]
        public Json4DPoint rotation {
            get; set;
        }

        [JsonProperty]
        public Json3DPoint speed {
            get; set;
        }

        [JsonProperty]
        public int liftime {
            get; set;
        }
    }

    [JsonObject(MemberSerialization.OptIn)]
    public class JsonGameTimeData {
        public JsonGameTimeData() {

        }
        [JsonProperty]
        public int time {
            get; set;
        }

        [JsonProperty]
        public int passtime {
            get; set;
        }

        [JsonProperty]
        public int lefttime {
            get; set;
        }
    }

    [JsonObject(MemberSerialization.OptIn)]
    public class JsonGameStepData {
        public JsonGameStepData() {

        }
        [JsonProperty]
        public int time {
            get; set;
        }

        [JsonProperty]
        public int gameprogress {
            get; set;
        }
    }

    [JsonObject(MemberSerialization.OptIn)]
    public class JsonSingleData {
        public JsonSingleData() {

        }

        [JsonProperty]
        public int type {
            get; set;
        }

        [JsonProperty]
        public int time {
            get; set;
        }

        [JsonProperty]
        public string content {
            get; set;
        }
    }
    [JsonObject(MemberSerialization.OptIn)]
    public class GameDataPerFrame {
        public GameDataPerFrame() {
            item = new List<JsonSingleData>();
        }
        [JsonProperty]
        public int index {
            get; set;
        }
        [JsonProperty]
        public float time {
            get; set;
        }
        [JsonProperty]
        public List<JsonSingleData> item {
            get; set;
        }
    }

    [JsonObject(MemberSerialization.OptIn)]
    public class GameData{
        public GameData() {
            PerFrameData = new List<GameDataPerFrame>();
        }
        [JsonProperty]
        public List<GameDataPerFrame> PerFrameData {
            get; set;
        }
    }

    [JsonObject(MemberSerialization.OptIn)]
    public class JsonGameEndData {
        public JsonGameEndData() {

        }
        [JsonProperty]
        public int time {
            get; set;
        }

        [JsonProperty]
        public long GameID {
            get; set;
        }

        [JsonProperty]
        public byte gameOverReasonID {
            get; set;
        }

        /// <summary>
        /// Json.NET writes byte[] as a base64 string, not a number array, so gameOverReason and
        /// startTime appear as text in the output.
        /// </summary>
        [JsonProperty]
        public byte[] gameOverReason {
            get; set;
        }

        [JsonProperty]
        public byte[] startTime {
            get; set;
        }
        [JsonProperty]
        public int durationTime {
            get; set;
        }
        [JsonProperty]
        public byte gameOrder {
            get; set;
        }
        [JsonProperty]
        public byte total_round {
            get; set;
        }
        /// <summary>
        /// An int[] is written as an ordinary JSON array of numbers.
        /// </summary>
        [JsonProperty]
        public int[] records {
            get; set;
        }
        [JsonProperty]
        public byte winner {
            get; set;
        }
        [JsonProperty]
        public int ScoreRed {
            get; set;
        }
        [JsonProperty]
        public int ScoreBlue {
            get; set;
        }
        [JsonProperty]
        public int redCurrentHP {
            get; set;
        }
        [JsonProperty]
        public int blueCurrentHP {
            get; set;
        }
        [JsonProperty]
        public int redTotalHP {
            get; set;
        }
        [JsonProperty]
        public int blueTotalHP {
            get; set;
        }
        [JsonProperty]
        public int redWarning1 {
            get; set;
        }
        [JsonProperty]
        public int redWarning2 {
            get; set;
        }
        [JsonProperty]
        public int redWarning3 {
            get; set;
        }
        [JsonProperty]
        public int blueWarning1 {
            get; set;
        }
        [JsonProperty]
        public int blueWarning2 {
            get; set;
        }
        [JsonProperty]
        public int blueWarning3 {
            get; set;
        }
        [JsonProperty]
        public int redHits {
            get; set;
        }
        [JsonProperty]
        public int blueHits {
            get; set;
        }
        /// <summary>
        /// Holds 20 entries when built by OnResultDataInfo; if left unset it serializes as null.
        /// </summary>
        [JsonProperty]
        public JsonRobotResoutData[] RobotsInfo {
            get; set;
        }
    }

    [JsonObject(MemberSerialization.OptIn)]
    public class JsonRobotResoutData {
        public JsonRobotResoutData() {

        }
        [JsonProperty]
        public int RobotID {
            get; set;
        }
        [JsonProperty]
        public int RobotType {
            get; set;
        }
        [JsonProperty]
        public int CurHP {
            get; set;
        }
        [JsonProperty]
        public int MaxHP {
            get; set;
        }
        [JsonProperty]
        public bool isConnected {
            get; set;
        }
        [JsonProperty]
        public int deadReason {
            get; set;
        }
        [JsonProperty]
        public int behitedVal {
            get; set;
        }
    }

    [JsonObject(MemberSerialization.OptIn)]
    public class JsonBuffData {
        public JsonBuffData() {
            
        }

        [JsonProperty]
        public int id {
            get; set;
        }
        [JsonProperty]
        public int type {
            get; set;
        }
        [JsonProperty]
        public int cdtime {
            get; set;
        }
    }

    [JsonObject(MemberSerialization.OptIn)]
    public class JsonRobotBaseClassData {
        public JsonRobotBaseClassData() {
            buffs = new List<JsonBuffData>();
        }
        [JsonProperty]
        public float time {
            get; set;
        }


        [JsonProperty]
        public int id {
            get; set;
        }


        [JsonProperty]
        public int type {
            get; set;
        }

        [JsonProperty]
        public float hp {
            get; set;
        }

        [JsonProperty]
        public List<JsonBuffData> buffs {
            get; set;
        }

        [JsonProperty]
        public Json3DPoint robot_position {
            get; set;
        }
        [JsonProperty]
        public Json4DPoint robot_rotation {
            get; set;
        }
    }

    [JsonObject(MemberSerialization.OptIn)]
    public class JsonStandardRobotData : JsonRobotBaseClassData {
        public JsonStandardRobotData() {
        }
        [JsonProperty]
        public Json4DPoint gimbal_rotation1 {
            get; set;
        }

        [JsonProperty]
        public Json4DPoint gimbal_rotation2 {
            get; set;
        }

        [JsonProperty]
        public Json4DPoint wheelspeed {
            get; set;
        }
    }

    [JsonObject(MemberSerialization.OptIn)]
    public class JsonHeroRobotData : JsonRobotBaseClassData {
        public JsonHeroRobotData() {
        }
        [JsonProperty]
        public Json4DPoint gimbal_rotation1 {
            get; set;
        }
        [JsonProperty]
        public Json4DPoint gimbal_rotation2 {
            get; set;
        }
        [JsonProperty]
        public Json4DPoint wheelspeed {
            get; set;
        }
    }


    [JsonObject(MemberSerialization.OptIn)]
    public class JsonEngineerRobotData : JsonRobotBaseClassData {
        public JsonEngineerRobotData() {
        }
        [JsonProperty]
        public Json4DPoint gimbal_rotation1 {
            get; set;
        }
        [JsonProperty]
        public Json4DPoint gimbal_rotation2 {
            get; set;
        }
        [JsonProperty]
        public Json4DPoint wheelspeed {
            get; set;
        }

        [JsonProperty]
        public int mechanism_state1 {
            get; set;
        }

        [JsonProperty]
        public int mechanism_state2 {
            get; set;
        }

        [JsonProperty]
        public int mechanism_state3 {
            get; set;
        }
    }

    [JsonObject(MemberSerialization.OptIn)]
    public class JsonSentryRobotData : JsonRobotBaseClassData {
        public JsonSentryRobotData() {
        }
        [JsonProperty]
        public Json4DPoint gimbal_rotation1 {
            get; set;
        }

        [JsonProperty]
        public Json4DPoint gimbal_rotation2 {
            get; set;
        }

        [JsonProperty]
        public Json4DPoint wheelspeed {
            get; set;
        }
    }

    [JsonObject(MemberSerialization.OptIn)]
    public class JsonAerialRobotData : JsonRobotBaseClassData {
        public JsonAerialRobotData() {
        }
        [JsonProperty]
        public Json4DPoint gimbal_rotation1 {
            get; set;
        }

        [JsonProperty]
        public Json4DPoint gimbal_rotation2 {
            get; set;
        }

        [JsonProperty]
        public Json4DPoint wheelspeed {
            get; set;
        }
        
    }

    [JsonObject(MemberSerialization.OptIn)]
    public class JsonStrongholdRobotData : JsonRobotBaseClassData {
        public JsonStrongholdRobotData() {
        }

        [JsonProperty]
        public int state1 {
            get; set;
        }


        [JsonProperty]
        public int state2 {
            get; set;
        }
    }

    /// <summary>
    /// Container for the scene record classes, which are referenced as
    /// SceneData.JsonBombMechanismData and SceneData.JsonDafuData; it has no attribute or members
    /// of its own.
    /// </summary>
    public class SceneData {
        public SceneData() {

        }

        [JsonObject(MemberSerialization.OptIn)]
        public class JsonBombMechanismData {
            public JsonBombMechanismData() {
            }

            [JsonProperty]
            public int time {
                get; set;
            }

            [JsonProperty]
            public int id {
                get; set;
            }

            [JsonProperty]
            public int bulletnum {
                get; set;
            }
        }
        [JsonObject(MemberSerialization.OptIn)]
        public class JsonDafuData {
            public JsonDafuData() {
            }
            [JsonProperty]
            public int time {
                get; set;
            }

            [JsonProperty]
            public int id {
                get; set;
            }

            [JsonProperty]
            public int speed {
                get; set;
            }

            [JsonProperty]
            public int armor1state {
                get; set;
            }

            [JsonProperty]
            public int armor2state {
                get; set;
            }

            [JsonProperty]
            public int armor3state {
                get; set;
            }

            [JsonProperty]
            public int armor4state {
                get; set;
            }

            [JsonProperty]
            public int armor5state {
                get; set;
            }
        }
    }
}
