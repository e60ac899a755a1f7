/*
 * Runs Twitch and Imgur sign-in end to end against the services that the shared fixture routes
 * through the web proxy, with a headless login host answering the consent page as told. Sign-in
 * writes an encrypted session file in the shared folder, and providers later load it. A provider
 * refreshes its cached profile only once the credentials count as expired, and it reports store
 * changes and revokes from the file watcher's thread. Each test starts and ends with that folder
 * emptied and the services reset by the base class.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using SignInServices;
using Touchstone.Accounts.Model;
using Touchstone.ExternalAuthentication.Imgur;
using Touchstone.ExternalAuthentication.OAuth;
using Touchstone.ExternalAuthentication.Twitch;
using Xunit;

namespace Touchstone.ExternalAuthentication.Tests
{
    public class TwitchAndImgurSessionTests : SignInTests
    {
        /// <summary>
        /// This is the file the Twitch provider keeps its session in. The tests read and write it
        /// directly to check what the provider persisted.
        /// </summary>
        private static readonly string TwitchStore = Path.Combine(SignInServicesFixture.ShareConnect, "2BCD7590-6431-C40B-1AC2-569B1ED5GT");

        private static readonly string ImgurStore = Path.Combine(SignInServicesFixture.ShareConnect, "1010491D-A530-4B4C-8956-A15270E6C9A8");

        public TwitchAndImgurSessionTests(SignInServicesFixture services) : base(services)
        {
        }

        /// <summary>
        /// This blocks on the sign-in task. The login host first swaps in a plain synchronization
        /// context so that this wait does not starve the test runner's threads.
        /// </summary>
        private static TwitchSessionInformation SignInToTwitch(TwitchSessionProvider provider, SignInAnswer answer = SignInAnswer.SignIn)
        {
            var host = SignInServicesFixture.LoginHost(answer);
            return provider.AuthorizeTwitch(TwitchAuthConstSettings.ConnectClientSecrets, TwitchAuthConstSettings.ConnectScopes, host).Result;
        }

        [Fact]
        public void TwitchSignsInAndStoresTheTokenEncrypted()
        {
            // A refused consent still completes the task, but with null credentials and nothing
            // written.
            Assert.Null(SignInToTwitch(new TwitchSessionProvider(), SignInAnswer.Refuse).Credentials);
            Assert.False(File.Exists(TwitchStore));

            var token = SignInToTwitch(new TwitchSessionProvider()).Credentials.Token;
            Assert.NotNull(token.AccessToken);
            Assert.DoesNotContain(token.AccessToken, File.ReadAllText(TwitchStore));
            // A store opened with encryption on reads back the same token the provider returned.
            Assert.Equal(token.AccessToken, new FileDataStore(TwitchStore, true).GetAsync<UserSessionInfo>().Result.Token.AccessToken);
        }

        [Fact]
        public void TwitchSessionAndIngestsLoadFromTheStoreAndStayCachedUntilExpired()
        {
            var provider = new TwitchSessionProvider();
            Assert.False(provider.TryGetTwitchSession(TwitchAuthConstSettings.ConnectClientSecrets).Result);
            SignInToTwitch(provider);

            Assert.True(provider.TryGetTwitchSession(TwitchAuthConstSettings.ConnectClientSecrets).Result);
            Assert.Equal("TestStreamer", provider.SessionInformation.ProfileInformation.DisplayName);
            Assert.Equal("http://localhost/logo.png", provider.SessionInformation.ProfileInformation.Logo);
            Assert.Equal(new[] { "live-ams", "live-fra", "live-waw" }, provider.IngestList.IngestServers.ConvertAll(x => x.Name));

            Services.Server.DisplayName = "Renamed";
            // The profile stays cached, so the rename on the server is not seen yet.
            Assert.Equal("TestStreamer", provider.SessionInformation.ProfileInformation.DisplayName);

            // Credentials without a refresh token count as expired, so the next read reloads.
            provider.SessionInformation.Credentials.Token.RefreshToken = null;
            Assert.Equal("Renamed", provider.SessionInformation.ProfileInformation.DisplayName);
        }

        [Fact]
        public void TwitchChangesAndTheRevokeAreRaised()
        {
            var provider = new TwitchSessionProvider();
            // Watching starts before sign-in so that the sign-in's own write raises
            // TwitchSessionChanged.
            provider.RegisterTwitchSessionChange();
            var changed = new ManualResetEventSlim();
            var revoked = new ManualResetEventSlim();
            provider.TwitchSessionChanged += (sender, args) => changed.Set();

            var session = SignInToTwitch(provider);
            Wait.For(changed);
            // The revoke handler is attached only after the change has arrived, so only the later
            // revoke can set it.
            provider.TwitchSessionRevoked += (sender, args) => revoked.Set();
            Assert.Equal("TestStreamer", provider.SessionInformation.ProfileInformation.DisplayName);

            provider.RevokeTwitchSession(session);
            Wait.For(revoked);
            Assert.False(File.Exists(TwitchStore));
            // Revoking deletes the file and also clears the provider's cached session.
            Assert.Null(provider.SessionInformation);
        }

        [Fact]
        public void UnreadableOrRefusedStoredSessionsLoadAsNone()
        {
            Directory.CreateDirectory(SignInServicesFixture.ShareConnect);
            File.WriteAllText(TwitchStore, "not a session");
            File.WriteAllText(ImgurStore, "not a session");
            // FileDataStore's own read faults on such a file, but the providers report no session
            // instead of throwing.
            Assert.False(new TwitchSessionProvider().TryGetTwitchSession(TwitchAuthConstSettings.ConnectClientSecrets).Result);
            Assert.False(new ImgurSessionProvider().TryGetImgurSession(ImgurConstSettings.ConnectClientSecrets).Result);
            Assert.Null(new ImgurSessionProvider().SessionInformation);

            // A session that looks current but that the services reject is also dropped: the check
            // fails and nothing is cached.
            new FileDataStore(TwitchStore, true).StoreAsync(SignInServicesFixture.RefusedSession);
            var provider = new TwitchSessionProvider();
            Assert.False(provider.TryGetTwitchSession(TwitchAuthConstSettings.ConnectClientSecrets).Result);
            Assert.Null(provider.SessionInformation);
        }

        [Fact]
        public void ImgurSignsInAgainWithTheSameSettings()
        {
            var settings = new ExternalAuthenticationProviderSettings { LoginPath = new Uri("https://api.imgur.com/oauth2/authorize?") };
            // Both rounds share one settings object and the same data store, and each starts from
            // a reset, so a second sign-in must still work after a first.
            for (var i = 0; i < 2; i++)
            {
                Services.Reset();
                var client = new OAuthClient(OAuthClientType.OAuthClientImgur, ImgurConstSettings.ConnectClientSecrets);
                var signIn = AuthorizationBrokerAsync.AuthorizeAsync(client, null, SignInServicesFixture.LoginHost(), ImgurConstSettings.ImgurDataStore, settings);
                // The wait is bounded, so a sign-in that never finishes fails the test instead of
                // hanging it.
                Assert.True(signIn.Wait(TimeSpan.FromSeconds(15)));
                Assert.NotNull(signIn.Result.Token);
            }
        }

        [Fact]
        public void ARedirectWithAnotherStateGivesNoCode()
        {
            var host = SignInServicesFixture.LoginHost();
            var client = new OAuthClient(OAuthClientType.OAuthClientImgur, ImgurConstSettings.ConnectClientSecrets);
            var settings = new ExternalAuthenticationProviderSettings { LoginPath = new Uri("https://api.imgur.com/nowhere?") };
            // The Imgur request's state is ShareLogin, so a redirect carrying another state is
            // ignored and the received response has a null code.
            using (var receiver = new AuthorizationCodeReceiver(client, host, TaskScheduler.Default, settings))
            {
                var received = receiver.ReceiveCodeAsync(client.CreateAuthorizationCodeRequest(null), CancellationToken.None);
                host.RequestLoginBrowserNavigate(new LoginBrowserNavigationSettings { Uri = new Uri("http://localhost:8200/?state=earlier&code=abc") });
                Assert.Null(received.Result.Code);
            }
        }

        [Fact]
        public void ImgurSignsInLoadsRaisesAndRevokes()
        {
            var provider = new ImgurSessionProvider();
            var host = SignInServicesFixture.LoginHost(SignInAnswer.Refuse);
            // Refusing leaves Session null and stores nothing for TryGetImgurSession to find.
            Assert.Null(provider.AuthorizeImgur(ImgurConstSettings.ConnectClientSecrets, host).Result.Session);
            Assert.False(provider.TryGetImgurSession(ImgurConstSettings.ConnectClientSecrets).Result);

            provider.RegisterImgurSessionChange();
            var changed = new ManualResetEventSlim();
            var revoked = new ManualResetEventSlim();
            provider.ImgurSessionChanged += (sender, args) => changed.Set();

            var session = provider.AuthorizeImgur(ImgurConstSettings.ConnectClientSecrets, SignInServicesFixture.LoginHost()).Result;
            Assert.Equal("test-imgur", session.Session.Token.AccountUsername);
            Assert.DoesNotContain(session.Session.Token.AccessToken, File.ReadAllText(ImgurStore));
            Wait.For(changed);
            provider.ImgurSessionRevoked += (sender, args) => revoked.Set();

            // A fresh provider finds the same session in the store.
            Assert.True(new ImgurSessionProvider().TryGetImgurSession(ImgurConstSettings.ConnectClientSecrets).Result);
            Assert.Equal(session.Session.Token.AccessToken, provider.SessionInformation.Session.Token.AccessToken);

            provider.RevokeImgurSession(session);
            Wait.For(revoked);
            Assert.False(File.Exists(ImgurStore));
        }
    }
}
