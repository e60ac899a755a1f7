using Newtonsoft.Json;

namespace Nvidia.GameServices
{
    /// <summary>
    /// Encapsulates an identity-services-specific data structure to the NVIDIA service.
    /// </summary>
    /// <remarks>
    /// Don't rename/add/remove members unless you contact the identity team
    /// to coordinate the changes!
    /// </remarks>
    public class NvidiaInfo
    {
        /// <summary>
        /// Json.NET still reads and writes this private property because it carries JsonProperty.
        /// </summary>
        [JsonProperty( "userId" )]
        private long UserId { get; set; }

        [JsonProperty( "deviceIds" )]
        public object[] DeviceIds { get; set; }
    }
}
