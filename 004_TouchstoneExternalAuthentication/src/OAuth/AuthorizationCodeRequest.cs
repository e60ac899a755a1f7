using System;


namespace Touchstone.ExternalAuthentication.OAuth
{
    /// <summary>
    /// Each property is written into the authorize query under the name in its attribute.
    /// </summary>
    public class AuthorizationCodeRequest 
       
    {
        [QueryParamterProperty("client_id")]
        public string ClientId { get; set; }


        [QueryParamterProperty("redirect_uri")]
        public Uri RedirectUri { get; set;}


        [QueryParamterProperty("scope")]
        public string Scopes { get; set; }


        [QueryParamterProperty("state")]
        public string State { get; set; }

        [QueryParamterProperty("access_type")]
        public string AccessType { get; set; }

        [QueryParamterProperty("response_type")]
        public string ResponseType { get; set; }
    }
}
