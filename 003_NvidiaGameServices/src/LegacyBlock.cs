/*
 * Serializes a uuid and an email-verified value as JSON; OptIn limits the output to members marked
 * JsonProperty.
 */
using Newtonsoft.Json;

namespace Nvidia.GameServices
{
    [JsonObject(MemberSerialization.OptIn)]
    public class LegacyBlock
    {
        // Constants per WS team 
        public static string Key { get { return _key; } }
        /// <summary>
        /// The static Key, fixed at "legacy", is unmarked, so it is never written into the JSON
        /// itself.
        /// </summary>
        static private readonly string _key = "legacy";

        [JsonProperty("uuid")]
        public string Uuid { get; set; }

        [JsonProperty("emailVerified")]
        public string EmailVerified { get; set; }
    }
}
