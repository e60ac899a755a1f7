/*
 * Adds third-party sign-up fields; the authentication type id carries no JSON name attribute.
 */
using Newtonsoft.Json;

namespace Nvidia.GameServices
{
    public interface IThirdPartyRegistrationData : ICommonRegistrationData
    {
        int AuthenticationTypeId { get; set; }

        [JsonProperty("thirdPartyId")]
        string ThirdPartyId { get; set; }
    }
}
