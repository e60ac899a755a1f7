/*
 * Maps the items array of a channel list response onto channel profiles.
 */
using System.Collections.Generic;

using Newtonsoft.Json;

namespace Touchstone.ExternalAuthentication.YouTube
{
    public class ChannelListResponse
    {
        [JsonProperty("items")]
        public List<ChannelProfile> ChannelProfileItems { get; set; }
    }
}
