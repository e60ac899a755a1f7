/*
 * A sign-in rule set read from JSON, holding the email and password rules under their keys.
 */
using Newtonsoft.Json;

namespace Nvidia.GameServices.Validation
{
    public class AuthenticationDataRules
    {
        [JsonProperty( "email" )]
        public AuthenticationEmailRules Email { get; set; }

        [JsonProperty( "password" )]
        public AuthenticationPasswordRules Password { get; set; }
    }
}
