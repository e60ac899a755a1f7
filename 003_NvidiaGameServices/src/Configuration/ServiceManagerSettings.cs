/*
 * Top-level settings object that pairs a version number with the identity-service section;
 * ToString renders it as indented JSON.
 */
using Newtonsoft.Json;
using System;

namespace Nvidia.GameServices.Configuration
{
    public class ServiceManagerSettings
    {
        [Newtonsoft.Json.JsonPropertyAttribute("Version")]
        public int Version { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("IdentityService")]
        public IdentityService IdentityService { get; set; }

        override public string ToString()
        {
            // Null properties are dropped, so with no IdentityService set the text holds only
            // Version.
            return JsonConvert.SerializeObject(this, Formatting.Indented, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
        }
    }
}
