/*
 * Starts a local SignInServer with a client id, a secret and sample profile data, and makes it
 * this process's web proxy, with its certificate as the only one accepted. It then signs in to
 * YouTube, Twitch and Imgur in turn through HeadlessLoginHost. After each sign-in the session is
 * loaded again and its profile data is printed. The YouTube session is revoked before Twitch
 * begins, and the Twitch and Imgur sessions are revoked at the end, while the server is still
 * running inside the using block.
 */
using System;
using System.Net;
using System.Threading;
using SignInServices;
using Touchstone.ExternalAuthentication.Imgur;
using Touchstone.ExternalAuthentication.Twitch;
using Touchstone.ExternalAuthentication.YouTube;

namespace Touchstone.ExternalAuthentication.Example
{
    internal static class Program
    {
        private static void Main()
        {
            // The server checks one client id and secret for all three providers, taken here from
            // the YouTube settings. ExpiresInSeconds stays at its 3600 default, so tokens report
            // that lifetime, and the two IngestNames become two Twitch ingest entries.
            using (var server = new SignInServer
            {
                ClientId = GfExperienceConstSettings.ConnectClientSecrets.ClientId,
                ClientSecret = GfExperienceConstSettings.ConnectClientSecrets.ClientSecret,
                ChannelId = "UC-example",
                ChannelTitle = "Example Channel",
                DisplayName = "ExampleStreamer",
                Logo = "http://localhost/logo.png",
                IngestNames = new[] { "live-ams", "live-fra" },
                AccountUserName = "example-imgur"
            })
            {
                // The caller's part: the stand-ins as its web proxy, trusted for this process, and
                // a synchronization context for the sign-in windows, a new window each.
                WebRequest.DefaultWebProxy = new WebProxy(server.ProxyAddress);
                // This callback applies to every connection in the process. It ignores the
                // reported errors and accepts a certificate only when its hash string equals that
                // of the server's certificate.
                ServicePointManager.ServerCertificateValidationCallback =
                    (sender, certificate, chain, errors) => certificate.GetCertHashString() == server.Certificate.GetCertHashString();
                SynchronizationContext.SetSynchronizationContext(new SynchronizationContext());

                var youtube = new YoutubeSessionProvider();
                // Result blocks the main thread until sign-in finishes, and a failure surfaces as
                // an AggregateException. The server answers each connection on its own thread, so
                // this wait does not starve it.
                var youtubeSession = youtube.AuthorizeYoutube(GfExperienceConstSettings.ConnectClientSecrets, GfExperienceConstSettings.ConnectScopes, new HeadlessLoginHost()).Result;
                Console.WriteLine("YouTube signed in: token expires in {0} s", youtubeSession.Credentials.Token.ExpiresInSeconds);
                Console.WriteLine("YouTube session loaded again: {0}", youtube.TryGetYouTubeSession(GfExperienceConstSettings.ConnectClientSecrets).Result);
                Console.WriteLine("YouTube channel: {0}", youtube.SessionInformation.ProfileInformation.Snippet.Title);
                youtube.RevokeYoutubeSession(youtube.SessionInformation);
                Console.WriteLine("YouTube session revoked");

                var twitch = new TwitchSessionProvider();
                var twitchSession = twitch.AuthorizeTwitch(TwitchAuthConstSettings.ConnectClientSecrets, TwitchAuthConstSettings.ConnectScopes, new HeadlessLoginHost()).Result;
                Console.WriteLine("Twitch signed in: {0}", twitchSession.Credentials != null);
                Console.WriteLine("Twitch session loaded again: {0}", twitch.TryGetTwitchSession(TwitchAuthConstSettings.ConnectClientSecrets).Result);
                Console.WriteLine("Twitch user: {0}, {1} ingest servers", twitch.SessionInformation.ProfileInformation.DisplayName, twitch.IngestList.IngestServers.Count);

                var imgur = new ImgurSessionProvider();
                var imgurSession = imgur.AuthorizeImgur(ImgurConstSettings.ConnectClientSecrets, new HeadlessLoginHost()).Result;
                Console.WriteLine("Imgur signed in: {0}", imgurSession.Session != null);
                Console.WriteLine("Imgur session loaded again: {0}", imgur.TryGetImgurSession(ImgurConstSettings.ConnectClientSecrets).Result);
                Console.WriteLine("Imgur account: {0}, connected at {1:u}", imgur.SessionInformation.Session.Token.AccountUsername, imgur.SessionInformation.Session.ConnectedAt);

                twitch.RevokeTwitchSession(twitch.SessionInformation);
                imgur.RevokeImgurSession(imgur.SessionInformation);
                Console.WriteLine("Twitch and Imgur sessions revoked");
            }
        }
    }
}
