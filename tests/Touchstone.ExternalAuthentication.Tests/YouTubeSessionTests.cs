/*
 * Drives YouTube sign-in end to end through the services and headless login host from the shared
 * fixture, then inspects the encrypted session file the provider keeps in the shared folder. A
 * fresh provider loads that file, refreshing a token past its lifetime and writing the new one
 * back, and fetches the channel profile on each load. Watched store changes and the revoke arrive
 * as provider events. Each test begins and ends with the folder emptied and the server back at a
 * 3600-second lifetime.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using SignInServices;
using Touchstone.Accounts.Model;
using Touchstone.ExternalAuthentication.OAuth;
using Touchstone.ExternalAuthentication.YouTube;
using Xunit;

namespace Touchstone.ExternalAuthentication.Tests
{
    public class YouTubeSessionTests : SignInTests
    {
        private static readonly string StoreFile = Path.Combine(SignInServicesFixture.ShareConnect, "2EDD4315-93F2-484E-949A-89A9BDBE8546");

        public YouTubeSessionTests(SignInServicesFixture services) : base(services)
        {
        }

        /// <summary>
        /// Both helpers block on the sign-in. This one builds a host that answers as told, while
        /// the other lets a test keep the host and observe it afterwards.
        /// </summary>
        private static YoutubeSessionInformation SignIn(YoutubeSessionProvider provider, SignInAnswer answer = SignInAnswer.SignIn)
        {
            return SignIn(provider, SignInServicesFixture.LoginHost(answer));
        }

        private static YoutubeSessionInformation SignIn(YoutubeSessionProvider provider, HeadlessLoginHost host)
        {
            return provider.AuthorizeYoutube(GfExperienceConstSettings.ConnectClientSecrets, GfExperienceConstSettings.ConnectScopes, host).Result;
        }

        [Fact]
        public void SignsInAndStoresTheTokenEncrypted()
        {
            var host = SignInServicesFixture.LoginHost();
            var session = SignIn(new YoutubeSessionProvider(), host);

            var token = session.Credentials.Token;
            Assert.NotNull(token.AccessToken);
            Assert.NotNull(token.RefreshToken);
            // 3600 is the lifetime that the fixture's reset gives the server.
            Assert.Equal(3600, token.ExpiresInSeconds);
            Assert.True(File.Exists(StoreFile));
            Assert.DoesNotContain(token.AccessToken, File.ReadAllText(StoreFile));
            Assert.Equal(token.AccessToken, new FileDataStore(StoreFile, true).GetAsync<UserSessionInfo>().Result.Token.AccessToken);

            // Once signed in, a later channel page in the same window does not close it.
            var closed = false;
            host.ExternalLoginViewClosed += (sender, args) => closed = true;
            host.RequestLoginBrowserNavigate(new LoginBrowserNavigationSettings { Uri = new Uri("https://www.youtube.com/channel/UC-test") });
            Assert.False(closed);
        }

        [Fact]
        public void ARefusedOrClosedSignInLeavesNoCredentials()
        {
            var host = SignInServicesFixture.LoginHost(SignInAnswer.Refuse);
            var visited = new List<string>();
            // Records each path the browser is sent to, so the test can check that a refusal never
            // reaches the channel-creation page.
            host.ExternalBrowserSourceUpdated += (sender, args) => visited.Add(args.Data.AbsolutePath);
            Assert.Null(SignIn(new YoutubeSessionProvider(), host).Credentials);
            Assert.DoesNotContain("/create_channel", visited);
            // Closing the window is handled like a refusal.
            Assert.Null(SignIn(new YoutubeSessionProvider(), SignInAnswer.CloseWindow).Credentials);
            Assert.False(File.Exists(StoreFile));
        }

        [Fact]
        public void AStoredSessionLoadsWithTheChannelProfile()
        {
            var provider = new YoutubeSessionProvider();
            Assert.False(provider.TryGetYouTubeSession(GfExperienceConstSettings.ConnectClientSecrets).Result);

            SignIn(provider);
            Assert.True(provider.TryGetYouTubeSession(GfExperienceConstSettings.ConnectClientSecrets).Result);
            Assert.Equal("UC-test", provider.SessionInformation.ProfileInformation.Id);
            Assert.Equal("Test Channel", provider.SessionInformation.ProfileInformation.Snippet.Title);

            // With no channel on the server the session still loads, only without a profile, so
            // this second load fetches the profile again rather than reusing the first one.
            Services.Server.ChannelId = null;
            Assert.True(provider.TryGetYouTubeSession(GfExperienceConstSettings.ConnectClientSecrets).Result);
            Assert.Null(provider.SessionInformation.ProfileInformation);
        }

        [Fact]
        public void AnUnreadableOrRefusedStoredSessionLoadsAsNone()
        {
            Directory.CreateDirectory(SignInServicesFixture.ShareConnect);
            File.WriteAllText(StoreFile, "not a session");
            Assert.False(new YoutubeSessionProvider().TryGetYouTubeSession(GfExperienceConstSettings.ConnectClientSecrets).Result);

            new FileDataStore(StoreFile, true).StoreAsync(SignInServicesFixture.RefusedSession);
            // A stored session that the services reject also loads as none.
            Assert.False(new YoutubeSessionProvider().TryGetYouTubeSession(GfExperienceConstSettings.ConnectClientSecrets).Result);
        }

        [Fact]
        public void AnExpiredTokenIsRefreshedAndStored()
        {
            // Tokens now last one second. After the 1.5 s sleep the session is 1.5 s old against a
            // 1 s lifetime, so the next load counts it as expired and refreshes it.
            Services.Server.ExpiresInSeconds = 1;
            var signedIn = SignIn(new YoutubeSessionProvider()).Credentials.Token;
            Thread.Sleep(1500);

            var provider = new YoutubeSessionProvider();
            Assert.True(provider.TryGetYouTubeSession(GfExperienceConstSettings.ConnectClientSecrets).Result);
            var refreshed = provider.SessionInformation.Credentials.Token;
            // The refresh issues a new access token but keeps the refresh token, and the store is
            // rewritten with the new access token.
            Assert.NotEqual(signedIn.AccessToken, refreshed.AccessToken);
            Assert.Equal(signedIn.RefreshToken, refreshed.RefreshToken);
            Assert.Equal(refreshed.AccessToken, new FileDataStore(StoreFile, true).GetAsync<UserSessionInfo>().Result.Token.AccessToken);
        }

        [Fact]
        public void ChangesAndTheRevokeAreRaised()
        {
            var provider = new YoutubeSessionProvider();
            provider.RegisterYouTubeSessionChange();
            var changed = new ManualResetEventSlim();
            var revoked = new ManualResetEventSlim();
            YoutubeSessionInformation changedTo = null;
            provider.YouTubeSessionChanged += (sender, args) =>
            {
                // The change event carries the signed-in session, with its channel profile already
                // included.
                changedTo = args.Data;
                changed.Set();
            };

            var session = SignIn(provider);
            Wait.For(changed);
            // Attached after the change event so that only the revoke below can set it.
            provider.YouTubeSessionRevoked += (sender, args) => revoked.Set();
            Assert.Equal("Test Channel", changedTo.ProfileInformation.Snippet.Title);

            provider.RevokeYoutubeSession(session);
            Wait.For(revoked);
            Assert.False(File.Exists(StoreFile));
        }
    }
}
