/*
 * Groups authentication and registration rule sets under fixed JSON keys and renders them as JSON
 * text.
 */
using Newtonsoft.Json;

namespace Nvidia.GameServices.Validation
{
    public class ValidationRules
    {
        [JsonProperty("AuthenticationData")]
        public AuthenticationDataRules AuthenticationData { get; set; }

        [JsonProperty("RegistrationData")]
        public RegistrationDataRules RegistrationData { get; set; }

        public override string ToString()
        {
            // Indented output drops null rule sets, so an instance with neither set prints as {}.
            return JsonConvert.SerializeObject(this, Formatting.Indented, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
        }
    }
}
