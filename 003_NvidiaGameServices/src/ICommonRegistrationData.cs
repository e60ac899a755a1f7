/*
 * Shared, validatable sign-up fields extended by both registration kinds, each bound to a
 * lowercase JSON name.
 */
using System;
using Newtonsoft.Json;

namespace Nvidia.GameServices
{
    public interface ICommonRegistrationData : IValidatableData
    {
        /// <summary>
        /// Nullable, so the birthdate may be left unset.
        /// </summary>
        [JsonProperty("birthdate")]
        DateTimeOffset? DateOfBirth { get; set; }

        [JsonProperty("displayName")]
        string DisplayName { get; set; }

        [JsonProperty("email")]
        string Email { get; set; }
    }
}
