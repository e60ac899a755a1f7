/*
 * Holds credentials to validate: email and password under JSON names, plus a user id and token.
 */
using Newtonsoft.Json;

namespace Nvidia.GameServices
{
    public interface IAuthenticationData : IValidatableData
    {
        [JsonProperty("email")]
        string Email { get; set; }

        [JsonProperty("password")]
        string Password { get; set; }

        long UserId { get; set; }

        string UserToken { get; set; }
    }
}
