/*
 * Exposes a thumbnail's url field as Location.
 */
using Newtonsoft.Json;

namespace Touchstone.ExternalAuthentication.YouTube
{
    public class UrlInformation
    {
        [JsonProperty("url")]
        public string Location { get; set; }
    }
}
