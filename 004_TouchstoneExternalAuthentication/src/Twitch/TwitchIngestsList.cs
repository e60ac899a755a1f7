/*
 * Maps the Twitch ingests JSON: the ingests array deserializes into IngestServers, and each entry
 * carries its name, default flag, id (from _id), URL template and availability.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Touchstone.ExternalAuthentication.Twitch
{
    public class IngestServer
    {
        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("default")]
        public bool Default { get; set; }

        [JsonProperty("_id")]
        public long Id { get; set; }

        [JsonProperty("url_template")]
        public string UrlTemplate { get; set; }

        [JsonProperty("availability")]
        public double Availability { get; set; }
    }

    public class TwitchIngestsList
    {
        [JsonProperty("ingests")]
        public List<IngestServer> IngestServers { get; set; }
    }
}
