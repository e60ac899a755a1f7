/*
 * Holds per-provider OAuth settings for Imgur, Google and Twitch and builds the steps of the
 * authorization-code flow. The constructor fixes the endpoint and OAuth path from the client type;
 * later calls switch on the same type to fill an AuthorizationCodeRequest, pull the code out of
 * the redirect response, build a TokenRequest and parse the token JSON. SessionInfo is set by the
 * caller and must hold a token before a refresh request is built. Any other client type leaves
 * EndPoint and OAuthUrl null and yields empty requests and responses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

using Newtonsoft.Json;

using Touchstone.ExternalAuthentication.HttpProvider;
using Touchstone.ExternalAuthentication.Twitch;
using Touchstone.Infrastructure.Net.EndPoint;

namespace Touchstone.ExternalAuthentication.OAuth
{
    public class OAuthClient
    {
        public OAuthClient(OAuthClientType type, ClientSecrets secrets)
        {
            Secrets = secrets;
            Type = type;

            // Google and Imgur use a path relative to their endpoint host, while Twitch's OAuthUrl
            // is a full absolute URL.
            switch (type)
            {
                case OAuthClientType.OAuthClientImgur:
                    EndPoint = new ImgurEndPoint();
                    OAuthUrl = "oauth2";
                    break;
                case OAuthClientType.OAuthClientGoogle:
                    EndPoint = new GoogleApiEndPoint();
                    OAuthUrl = "oauth2/v3";
                    break;
                case OAuthClientType.OAuthClientTwitch:
                    EndPoint = new TwitchApiEndPoint();
                    OAuthUrl = @"https://api.twitch.tv/kraken/oauth2/";
                    break;
                default:
                    break;
            }
        }

        public OAuthClientType Type { get; private set; }


        public ClientSecrets Secrets { get; private set; }

        public IWebServiceEndPoint EndPoint { get; private set; }

        public string OAuthUrl { get; private set; }

        public UserSessionInfo SessionInfo { get; set; }

        public TokenRequest CreateTokenRequest(AuthorizationCodeResponse authorizationCodeResponse)
        {
            TokenRequest request = new TokenRequest();

            switch (Type)
            {
                // Imgur's token request carries no redirect URI; since the serializer drops null
                // properties, redirect_uri is left out of its query.
                case OAuthClientType.OAuthClientImgur:
                    request.ClientId = Secrets.ClientId;
                    request.ClientSecret = Secrets.ClientSecret;
                    request.Code = authorizationCodeResponse.Code;
                    request.GrantType = "authorization_code";
                    break;
                case OAuthClientType.OAuthClientGoogle:
                case OAuthClientType.OAuthClientTwitch:
                    request.ClientId = Secrets.ClientId;
                    request.ClientSecret = Secrets.ClientSecret;
                    request.RedirectUri = authorizationCodeResponse.RedirectUrl;
                    request.Code = authorizationCodeResponse.Code;
                    request.GrantType = "authorization_code";
                    break;
                default:
                    break;
            }

            return request;
        }

        public TokenResponse ParseTokenFromResponse(string rawAuthTokenWebResponse)
        {
            var response = new TokenResponse();
            switch (Type)
            {
                // Imgur and Google deserialize straight into TokenResponse through its
                // JsonProperty names.
                case OAuthClientType.OAuthClientImgur:
                    response = JsonConvert.DeserializeObject<TokenResponse>(rawAuthTokenWebResponse);
                    break;
                case OAuthClientType.OAuthClientGoogle:
                    response = JsonConvert.DeserializeObject<TokenResponse>(rawAuthTokenWebResponse);
                    break;
                case OAuthClientType.OAuthClientTwitch:
                    // Twitch is read as dynamic JSON and only the access and refresh tokens are
                    // copied, so ExpiresInSeconds stays null and UserSessionInfo.IsSessionExpired
                    // then reports expiry only when the refresh token is missing.
                    var jsonResponse = JsonConvert.DeserializeObject<dynamic>(rawAuthTokenWebResponse);
                    if (jsonResponse.access_token != null)
                    {
                        response.AccessToken = jsonResponse.access_token;
                    }

                    if (jsonResponse.refresh_token != null)
                    {
                        response.RefreshToken = jsonResponse.refresh_token;
                    }

                    break;
                default:
                    break;
            }

            return response;
        }

        public TokenRequest CreateRefreshTokenRequest()
        {
            // Same shape for every client type; SessionInfo and SessionInfo.Token must be set,
            // otherwise this throws NullReferenceException.
            TokenRequest request = new TokenRequest
            {
                ClientId = Secrets.ClientId,
                ClientSecret = Secrets.ClientSecret,
                RefreshToken = SessionInfo.Token.RefreshToken,
                GrantType = "refresh_token"
            };

            return request;
        }

        public AuthorizationCodeRequest CreateAuthorizationCodeRequest(IEnumerable<string> scopes)
        {
            var request = new AuthorizationCodeRequest();
            switch (Type)
            {
                case OAuthClientType.OAuthClientImgur:
                    request.ClientId = Secrets.ClientId;
                    request.ResponseType = "code";
                    // Imgur gets no scopes or access type, only a fixed state string, which is why
                    // its code sits later in the redirect response.
                    request.State = "ShareLogin";
                    break;
                case OAuthClientType.OAuthClientGoogle:
                case OAuthClientType.OAuthClientTwitch:
                    request.ClientId = Secrets.ClientId;
                    // Each scope is appended as " scope " to the running string, starting from
                    // request.Scopes; from an empty start, email and profile give " email  profile
                    // ".
                    request.Scopes = scopes
                        .Aggregate(request.Scopes, (current, googleScope) => $"{current} {googleScope} ");
                    request.ResponseType = "code";
                    request.AccessType = "offline";
                    break;
                default:
                    break;
            }

            return request;
        }

        /// <summary>
        ///     Parse html response for authorization code
        /// </summary>
        public string ParseAuthCodeFromResponse(string rawAuthCodeWebResponse)
        {
            var code = "";

            switch (Type)
            {
                case OAuthClientType.OAuthClientGoogle:
                case OAuthClientType.OAuthClientTwitch:
                    // The response is of the form <redirect url>?code=123456&theteststate. This takes the code.
                    var codeResult = rawAuthCodeWebResponse.Split('=', '&').Skip(1);
                    code = codeResult.First();
                    break;
                case OAuthClientType.OAuthClientImgur:
                    // Imgur's code is the fourth piece, after the state pair:
                    // cb?state=ShareLogin&code=abc splits into cb?state, ShareLogin, code, abc,
                    // and Skip(3) yields abc; fewer than four pieces makes First throw.
                    var responseParts = rawAuthCodeWebResponse.Split('=', '&');
                    var authCodeResult = responseParts.Skip(3);
                    code = authCodeResult.First();
                    break;

                default:
                    break;
            }

            return code;
        }
    }
}
