/*
 * Holds the identity-service section of the settings that Newtonsoft.Json reads: a base URI,
 * relative subpaths for authentication, delegation, logout, Google OAuth, profile and events
 * endpoints, the OAuth listener's port and timeout, and telemetry throttling and export options.
 * Each property is bound through its JsonProperty name, and every name here matches its property
 * exactly. Renaming a C# property therefore keeps the JSON key only as long as the attribute is
 * left unchanged.
 */
namespace Nvidia.GameServices.Configuration
{
    public class IdentityService
    {
        /// <summary>
        /// The subpath properties hold only relative parts; this class does not combine them with
        /// BaseURI.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("BaseURI")]
        public string BaseURI { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("UserAuthenticationSubpath")]
        public string UserAuthenticationSubpath { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("ClientAuthenticationSubpath")]
        public string ClientAuthenticationSubpath { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("ClientAuthChainSubpath")]
        public string ClientAuthChainSubpath { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("ClientReqDelegateSubpath")]
        public string ClientReqDelegateSubpath { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("ClientAuthDelegateSubpath")]
        public string ClientAuthDelegateSubpath { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("UserLogoutSubpath")]
        public string UserLogoutSubpath { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("OauthGoogleSubpath")]
        public string OauthGoogleSubpath { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("ProfileSubpath")]
        public string ProfileSubpath { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("ProfileExistsSubpath")]
        public string ProfileExistsSubpath { get; set; }

        /// <summary>
        /// Held as a string, unlike the int timeout below, so a caller needing a numeric port has
        /// to parse it.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("OauthListenerPortNumber")]
        public string OauthListenerPortNumber { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("OauthListenerMaxTimeout")]
        public int OauthListenerMaxTimeout { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("EventsSubpath")]
        public string EventsSubpath { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("TelemetryEventsSubpath")]
        public string TelemetryEventsSubpath { get; set; }

        /// <summary>
        /// Also held as a string while the other two throttling values are ints; a missing key
        /// leaves it null.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("TelemetryThrottlingUnitPeriodInSeconds")]
        public string TelemetryThrottlingUnitPeriodInSeconds { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("TelemetryThrottlingFrequency")]
        public int TelemetryThrottlingFrequency { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("TelemetryThrottlingDataSize")]
        public int TelemetryThrottlingDataSize { get; set; }

        /// <summary>
        /// A missing key leaves this false, just as missing int keys leave their properties at
        /// zero.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("TelemetryExportToLocalFile")]
        public bool TelemetryExportToLocalFile { get; set; }
    }
}
