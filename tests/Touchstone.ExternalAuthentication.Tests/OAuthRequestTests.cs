/*
 * Checks how OAuthClient builds and parses provider-specific messages without touching the
 * network. Each request is run through the query serializer and compared with its exact query
 * string. Replies are parsed per provider, and UserSessionInfo's expiry rule is traced with fixed
 * session ages.
 */
using System;
using Touchstone.ExternalAuthentication.OAuth;
using Xunit;

namespace Touchstone.ExternalAuthentication.Tests
{
    public class OAuthRequestTests
    {
        private static readonly ClientSecrets Secrets = new ClientSecrets { ClientId = "id", ClientSecret = "secret" };

        private static readonly OAuthQueryParameterSerializer Serializer = new OAuthQueryParameterSerializer();

        [Fact]
        public void CodeRequestsCarryScopesOrTheImgurState()
        {
            var google = new OAuthClient(OAuthClientType.OAuthClientGoogle, Secrets).CreateAuthorizationCodeRequest(new[] { "email", "profile" });
            google.RedirectUri = new Uri("http://localhost:8200/");
            // Each scope is wrapped in spaces, encoded as %20, and the fields come out in a fixed
            // order. Google's request adds access_type=offline.
            Assert.Equal("client_id=id&redirect_uri=http%3A%2F%2Flocalhost%3A8200%2F&scope=%20email%20%20profile%20&access_type=offline&response_type=code",
                Serializer.Serialize(google, typeof(AuthorizationCodeRequest)));

            var imgur = new OAuthClient(OAuthClientType.OAuthClientImgur, Secrets).CreateAuthorizationCodeRequest(null);
            // With null scopes and no redirect set, scope and redirect_uri are left out of the
            // string. Imgur carries the fixed state ShareLogin instead.
            Assert.Equal("client_id=id&state=ShareLogin&response_type=code", Serializer.Serialize(imgur, typeof(AuthorizationCodeRequest)));
        }

        [Fact]
        public void TokenRequestsSendTheRedirectExceptForImgur()
        {
            var code = new AuthorizationCodeResponse { Code = "c", RedirectUrl = new Uri("http://localhost:8200/") };

            Assert.Equal("client_id=id&client_secret=secret&grant_type=authorization_code&redirect_uri=http%3A%2F%2Flocalhost%3A8200%2F&code=c",
                Serializer.Serialize(new OAuthClient(OAuthClientType.OAuthClientTwitch, Secrets).CreateTokenRequest(code), typeof(TokenRequest)));
            // Imgur's token request drops redirect_uri even though the code response holds one.
            Assert.Equal("client_id=id&client_secret=secret&grant_type=authorization_code&code=c",
                Serializer.Serialize(new OAuthClient(OAuthClientType.OAuthClientImgur, Secrets).CreateTokenRequest(code), typeof(TokenRequest)));

            var client = new OAuthClient(OAuthClientType.OAuthClientGoogle, Secrets)
            {
                SessionInfo = new UserSessionInfo { Token = new TokenResponse { RefreshToken = "r" } }
            };
            // A refresh request takes its refresh token from SessionInfo and sends neither a code
            // nor a redirect.
            Assert.Equal("client_id=id&client_secret=secret&grant_type=refresh_token&refresh_token=r",
                Serializer.Serialize(client.CreateRefreshTokenRequest(), typeof(TokenRequest)));
        }

        [Fact]
        public void SerializerRefusesAnotherTypeAndAnEmptyRequest()
        {
            // Assert.Throws matches the exact type. A mismatched type must therefore throw plain
            // Exception, and an empty request must throw ArgumentOutOfRangeException.
            Assert.Throws<Exception>(() => Serializer.Serialize(new TokenRequest(), typeof(AuthorizationCodeRequest)));
            Assert.Throws<ArgumentOutOfRangeException>(() => Serializer.Serialize(new TokenRequest(), typeof(TokenRequest)));
        }

        [Fact]
        public void CodesAreParsedInEachProvidersOrder()
        {
            Assert.Equal("abc", new OAuthClient(OAuthClientType.OAuthClientGoogle, Secrets).ParseAuthCodeFromResponse("/?code=abc&state=s"));
            // For Twitch, an error parameter is returned in place of a code, so a refusal comes
            // back as its error text.
            Assert.Equal("access_denied", new OAuthClient(OAuthClientType.OAuthClientTwitch, Secrets).ParseAuthCodeFromResponse("/?error=access_denied"));
            // Imgur finds the code even when it follows the state parameter.
            Assert.Equal("abc", new OAuthClient(OAuthClientType.OAuthClientImgur, Secrets).ParseAuthCodeFromResponse("/?state=ShareLogin&code=abc"));
            // A reply with no query at all throws rather than returning null.
            Assert.Throws<InvalidOperationException>(() => new OAuthClient(OAuthClientType.OAuthClientGoogle, Secrets).ParseAuthCodeFromResponse("/"));
        }

        [Fact]
        public void TokensAreParsedWithTwitchLeavingTheExpiryOut()
        {
            const string reply = "{\"access_token\":\"a\",\"refresh_token\":\"r\",\"expires_in\":60,\"account_username\":\"u\"}";

            var imgur = new OAuthClient(OAuthClientType.OAuthClientImgur, Secrets).ParseTokenFromResponse(reply);
            Assert.Equal(60, imgur.ExpiresInSeconds);
            Assert.Equal("u", imgur.AccountUsername);

            var twitch = new OAuthClient(OAuthClientType.OAuthClientTwitch, Secrets).ParseTokenFromResponse(reply);
            Assert.Equal("a", twitch.AccessToken);
            Assert.Equal("r", twitch.RefreshToken);
            // The same reply that gave Imgur 60 seconds leaves Twitch with no expiry at all.
            Assert.Null(twitch.ExpiresInSeconds);
        }

        [Fact]
        public void ASessionExpiresWithoutARefreshTokenOrPastItsLifetime()
        {
            // Every session below is 120 seconds old.
            var connectedAt = DateTime.UtcNow.AddSeconds(-120);
            // Without a refresh token the session counts as expired, whatever its lifetime.
            Assert.True(new UserSessionInfo { Token = new TokenResponse(), ConnectedAt = connectedAt }.IsSessionExpired());
            // A 60 s lifetime is shorter than the 120 s age, so the session is expired.
            Assert.True(new UserSessionInfo { Token = new TokenResponse { RefreshToken = "r", ExpiresInSeconds = 60 }, ConnectedAt = connectedAt }.IsSessionExpired());
            // A 600 s lifetime is longer than the 120 s age, so the session is still valid.
            Assert.False(new UserSessionInfo { Token = new TokenResponse { RefreshToken = "r", ExpiresInSeconds = 600 }, ConnectedAt = connectedAt }.IsSessionExpired());
            // A refresh token with no lifetime is not expired, even at 120 seconds.
            Assert.False(new UserSessionInfo { Token = new TokenResponse { RefreshToken = "r" }, ConnectedAt = connectedAt }.IsSessionExpired());
        }
    }
}
