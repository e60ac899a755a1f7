/*
 * Carries a user's contact details as JSON with camel-case keys for Newtonsoft.Json; the email
 * flag is also set up for one-byte marshalling to native code.
 */
using System;
using System.Runtime.InteropServices;

using Newtonsoft.Json;

namespace Nvidia.GameServices
{
    public class ContactInfo
    {
        /// <summary>
        /// Private, yet Newtonsoft.Json still reads and writes it because of the JsonProperty
        /// attribute, so the id round-trips through JSON without being visible to other C# code.
        /// </summary>
        [JsonProperty("userId")]
        private Int64 UserId { get; set; }

        [JsonProperty("address1")]
        public string Address1 { get; set; }

        [JsonProperty("address2")]
        public string Address2 { get; set; }

        [JsonProperty("city")]
        public string City { get; set; }

        [JsonProperty("country")]
        public string Country { get; set; }

        [JsonProperty("email")]
        public string Email { get; set; }

        [JsonProperty("firstName")]
        public string FirstName { get; set; }

        /// <summary>
        /// U1 marshals the bool as a single byte rather than the default four-byte Win32 BOOL.
        /// </summary>
        [JsonProperty("isEmailVerified")]
        public bool IsEmailVerified { [return: MarshalAs(UnmanagedType.U1)] get; [param: MarshalAs(UnmanagedType.U1)] set; }

        [JsonProperty("lastName")]
        public string LastName { get; set; }

        [JsonProperty("middleName")]
        public string MiddleName { get; set; }

        [JsonProperty("phoneNumber")]
        public string PhoneNumber { get; set; }

        [JsonProperty("postalCode")]
        public string PostalCode { get; set; }

        [JsonProperty("region")]
        public string Region { get; set; }
    }
}
