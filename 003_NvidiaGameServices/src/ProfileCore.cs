/*
 * Core profile fields bound to JSON keys. Birthdate is kept as an unparsed string, while
 * PrimaryEmailVerified is a nullable DateTimeOffset that stays null when its key is missing.
 */
using System;
using Newtonsoft.Json;

namespace Nvidia.GameServices
{
    public class ProfileCore
    {
        [JsonProperty( "birthdate" )]
        public string Birthdate { get; set; }

        [JsonProperty( "displayName" )]
        public string DisplayName { get; set; }

        [JsonProperty( "preferredLocale" )]
        public string PreferredLocale { get; set; }

        [JsonProperty( "primaryEmail" )]
        public string PrimaryEmail { get; set; }

        [JsonProperty( "primaryEmailVerified" )]
        public DateTimeOffset? PrimaryEmailVerified { get; set; }
    }
}
