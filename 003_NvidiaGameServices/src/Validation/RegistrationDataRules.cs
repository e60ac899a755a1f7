/*
 * The root of the registration rule set deserialized from JSON. Each property maps one keyed
 * section to the rules type for that field, and a section stays null when its key is absent.
 */
using Newtonsoft.Json;

namespace Nvidia.GameServices.Validation
{
    public class RegistrationDataRules
    {
        [JsonProperty( "email" )]
        public RegistrationEmailRules Email { get; set; }

        [JsonProperty( "password" )]
        public RegistrationPasswordRules Password { get; set; }

        [JsonProperty( "thirdPartyId" )]
        public RegistrationThirdPartyIdRules ThirdPartyId { get; set; }
        
        [JsonProperty( "birthdate" )]
        public RegistrationBirthdateRules Birthdate { get; set; }

        [JsonProperty( "displayName" )]
        public RegistrationDisplayNameRules DisplayName { get; set; }
    }
}
