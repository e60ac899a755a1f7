/*
 * Holds an OAuth client's id and secret, which are copied into token and authorization requests.
 */
namespace Touchstone.ExternalAuthentication
{
    public class ClientSecrets
    {
        public string ClientId { get; set; }

        public string ClientSecret { get; set; }
    }
}
