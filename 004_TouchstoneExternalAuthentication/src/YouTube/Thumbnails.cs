/*
 * Holds the default, medium and high thumbnail entries; the JSON key default maps to the property
 * named Default because default is a C# keyword.
 */
using Newtonsoft.Json;

namespace Touchstone.ExternalAuthentication.YouTube
{
    public class Thumbnails
    {
        [JsonProperty("default")]
        public UrlInformation Default { get; set; }

        [JsonProperty("high")]
        public UrlInformation High { get; set; }

        [JsonProperty("medium")]
        public UrlInformation Medium { get; set; }
    }
}
