/*
 * Declares the token request call of an OAuth service and an enumeration of its three client
 * kinds; the YouTube code uses the Google kind.
 */
using Touchstone.Infrastructure.Net.Attributes;
using Touchstone.Infrastructure.Net.Response;
using System.Threading.Tasks;
using Touchstone.Infrastructure.Net.Parameters;
using Touchstone.ExternalAuthentication.HttpProvider;

namespace Touchstone.ExternalAuthentication.OAuth
{
    public interface IOAuth
    {
        Task<IWebServiceResponse> AuthToken(TokenRequest request);
    }
    public enum OAuthClientType
    {
        OAuthClientGoogle,
        OAuthClientImgur,
        OAuthClientTwitch
    }
}
