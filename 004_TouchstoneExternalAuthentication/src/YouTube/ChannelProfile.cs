/*
 * One channel from the items array: its id and the nested snippet object.
 */
using Newtonsoft.Json;

namespace Touchstone.ExternalAuthentication.YouTube
{
    public class ChannelProfile
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("snippet")]
        public ChannelSnippet Snippet { get; set; }
    }
}
