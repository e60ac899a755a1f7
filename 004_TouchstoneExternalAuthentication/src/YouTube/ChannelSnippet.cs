/*
 * Reads a channel's title, description and thumbnail set from the snippet object of the JSON
 * response.
 */
using Newtonsoft.Json;

namespace Touchstone.ExternalAuthentication.YouTube
{
    public class ChannelSnippet
    {
        [JsonProperty("description")]
        public string Description { get; set; }

        [JsonProperty("thumbnails")]
        public Thumbnails ThumbnailInformation { get; set; }

        [JsonProperty("title")]
        public string Title { get; set; }
    }
}
