/*
 * A three-float point for the JSON records. With opt-in serialization, only the [JsonProperty]
 * members x, y and z are written.
 */
using Newtonsoft.Json;

namespace JsonData {
    [JsonObject(MemberSerialization.OptIn)]
    public class Json3DPoint {
        public Json3DPoint(float x, float y, float z) {
            this.x = x;
            this.y = y;
            this.z = z;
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
    }
}
