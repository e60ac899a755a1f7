using Newtonsoft.Json;
using Nvidia.GameServices.Configuration;

namespace Nvidia.GameServices
{
    /// <summary>
    /// Registration data for email and password sign-up, which can also be turned into sign-in
    /// credentials.
    /// </summary>
    public interface IRegistrationData : ICommonRegistrationData
    {
        /// <summary>
        /// Only password registration carries a password; third-party registration uses
        /// ThirdPartyId instead.
        /// </summary>
        [JsonProperty("password")]
        string Password { get; set; }

        /// <summary>
        ///     <para>
        ///         Converts registration data to authentication data.
        ///     </para>
        /// </summary>
        /// <returns>
        ///     <para>
        ///         An <see cref="IAuthenticationData"/> configured with registration data's email and password.
        ///     </para>
        /// </returns>
        IAuthenticationData ToAuthenticationData();
    }
}
