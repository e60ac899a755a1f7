using System;
using System.IO;
using System.Net;
using System.Threading;
using SignInServices;
using Touchstone.ExternalAuthentication.OAuth;
using Touchstone.ExternalAuthentication.YouTube;
using Xunit;

namespace Touchstone.ExternalAuthentication.Tests
{
    /// <summary>
    /// The stand-in services as this process's web proxy. Port 8200, the ShareConnect folder and
    /// the proxy are shared, so the tests that use them run alone.
    /// </summary>
    public sealed class SignInServicesFixture : IDisposable
    {
        public readonly SignInServer Server = new SignInServer
        {
            ClientId = GfExperienceConstSettings.ConnectClientSecrets.ClientId,
            ClientSecret = GfExperienceConstSettings.ConnectClientSecrets.ClientSecret,
            ChannelId = "UC-test",
            ChannelTitle = "Test Channel",
            DisplayName = "TestStreamer",
            Logo = "http://localhost/logo.png",
            IngestNames = new[] { "live-ams", "live-fra", "live-waw" },
            AccountUserName = "test-imgur"
        };

        public static readonly string ShareConnect = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Nvidia", "ShareConnect");

        /// <summary>
        /// A session that has not expired, with an access token the stand-ins never issued.
        /// </summary>
        public static readonly UserSessionInfo RefusedSession = new UserSessionInfo
        {
            Token = new TokenResponse { AccessToken = "unknown", RefreshToken = "unknown" },
            ConnectedAt = DateTime.UtcNow
        };

        public SignInServicesFixture()
        {
            // The sessions block pool threads on requests that the pool itself completes, and
            // every request goes to the one proxy: room for both, as a caller would give them.
            ThreadPool.SetMinThreads(32, 32);
            ServicePointManager.DefaultConnectionLimit = 32;
            WebRequest.DefaultWebProxy = new WebProxy(Server.ProxyAddress);
            ServicePointManager.ServerCertificateValidationCallback =
                (sender, certificate, chain, errors) => certificate.GetCertHashString() == Server.Certificate.GetCertHashString();
        }

        /// <summary>
        /// Removes the stored sessions and gives the stand-ins back what they were told at start.
        /// </summary>
        public void Reset()
        {
            if (Directory.Exists(ShareConnect))
            {
                foreach (var file in Directory.GetFiles(ShareConnect))
                    File.Delete(file);
            }

            Server.ExpiresInSeconds = 3600;
            Server.DisplayName = "TestStreamer";
            Server.ChannelId = "UC-test";
        }

        /// <summary>
        /// Gives the test's thread the synchronization context of a caller's UI thread, in place
        /// of the test runner's, whose few threads the blocking sign-in would starve.
        /// </summary>
        public static HeadlessLoginHost LoginHost(SignInAnswer answer = SignInAnswer.SignIn)
        {
            SynchronizationContext.SetSynchronizationContext(new SynchronizationContext());
            return new HeadlessLoginHost { Answer = answer };
        }

        public void Dispose()
        {
            Reset();
            ServicePointManager.ServerCertificateValidationCallback = null;
            WebRequest.DefaultWebProxy = null;
            Server.Dispose();
        }
    }

    [CollectionDefinition("SignIn", DisableParallelization = true)]
    public class SignInCollection : ICollectionFixture<SignInServicesFixture>
    {
    }

    /// <summary>
    /// Tests on the stand-in services, each starting and ending with no stored session.
    /// </summary>
    [Collection("SignIn")]
    public abstract class SignInTests : IDisposable
    {
        protected readonly SignInServicesFixture Services;

        protected SignInTests(SignInServicesFixture services)
        {
            Services = services;
            Services.Reset();
        }

        public void Dispose()
        {
            Services.Reset();
        }
    }

    internal static class Wait
    {
        /// <summary>
        /// Waits for a store event, which arrives from the file watcher's thread.
        /// </summary>
        public static void For(ManualResetEventSlim raised)
        {
            Assert.True(raised.Wait(TimeSpan.FromSeconds(15)), "the event was not raised");
        }
    }
}
