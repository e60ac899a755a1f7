/*
 * An account profile as exchanged in JSON, where Newtonsoft.Json binds each property to the
 * camelCase key in its attribute, with three nested sections beside the user id.
 */
using Newtonsoft.Json;

namespace Nvidia.GameServices
{
    public class Profile
    {
        [JsonProperty( "contactInfo" )]
        public ContactInfo ContactInfo { get; set; }

        [JsonProperty( "core" )]
        public ProfileCore Core { get; set; }

        [JsonProperty( "nvidiaInfo" )]
        public NvidiaInfo NvidiaInfo { get; set; }

        [JsonProperty( "userId" )]
        public long UserId { get; set; }
    }
}
