/*
 * Requests OAuth tokens for an OAuthClient: it takes its endpoint and base path from the client,
 * serializes a TokenRequest into query parameters, and sends it through the service provider named
 * by the method's RequestFunction attribute.
 */
using System.Threading.Tasks;

using Touchstone.Infrastructure.Net.Attributes;
using Touchstone.Infrastructure.Net.HttpServiceProvider;
using Touchstone.Infrastructure.Net.Requester;
using Touchstone.Infrastructure.Net.Response;

namespace Touchstone.ExternalAuthentication.OAuth
{
    internal class OAuth : WebServiceRequesterBase, IOAuth
    {
        private OAuthClient _client;

        public OAuth(OAuthClient client)
            : base(client.EndPoint, null)
        {
            _client = client;
        }

        protected override string RequestUrl => _client.OAuthUrl;

        [RequestFunction(ProviderType = typeof(HttpServiceProviderPost), Function = "token")]
        public Task<IWebServiceResponse> AuthToken(TokenRequest request)
        {
            // GetCurrentMethod reads the attribute off this very method, so the attribute and this
            // body must stay on the same method.
            var attribute = ResolveFunctionAttribute(System.Reflection.MethodBase.GetCurrentMethod());
            var provider = ResolveServiceProvider(attribute.ProviderType, attribute.Scheme);
            var requestParameter = new OAuthQueryParameterSerializer().Serialize(request, typeof(TokenRequest));
            var finalUrl = BuildFullRequestUrl(attribute.Function);

            return provider.RequestAsync(finalUrl, requestParameter, null);
        }
    }
}
