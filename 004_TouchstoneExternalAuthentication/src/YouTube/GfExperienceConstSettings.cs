/*
 * Supplies fixed settings for connecting to Google and YouTube: the client secrets, the requested
 * scopes and a file-backed data store. The secrets and scope list are created once, and the same
 * instances are returned on every access. The data store is built on first access and kept for
 * later calls.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Touchstone.ExternalAuthentication.YouTube
{
    public static class GfExperienceConstSettings
    {
        private static readonly ClientSecrets _connectClientSecrets =
            new ClientSecrets
            {
                ClientId =
                    "YOUR_CLIENT_ID",
                ClientSecret = "YOUR_CLIENT_SECRET"
            };

        /// <summary>
        /// Scopes cover basic sign-in profile data plus YouTube upload, full and read-only access.
        /// </summary>
        private static readonly IEnumerable<string> _connectScopes =
            new List<string>
            {
                "email",
                "profile",
                "https://www.googleapis.com/auth/youtube.upload",
                "https://www.googleapis.com/auth/youtube",
                "https://www.googleapis.com/auth/youtube.readonly"
            };

        private static string _fileName = "2EDD4315-93F2-484E-949A-89A9BDBE8546";

        public static ClientSecrets ConnectClientSecrets
        {
            get { return _connectClientSecrets; }
        }

        public static IEnumerable<string> ConnectScopes
        {
            get { return _connectScopes; }
        }

        private const string NvidiaFolder = "Nvidia";

        private static IDataStore _youtubeDataStore;

        public static IDataStore YouTubeDataStore
        {
            get
            {
                if (_youtubeDataStore == null)
                {
                    // The store lives in a fixed folder under the user's local application data,
                    // created if absent, with the fixed file name joined onto it.
                    var localAppPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                    var directory = Path.Combine(localAppPath, NvidiaFolder, "ShareConnect");
                    if (!Directory.Exists(directory))
                    {
                        Directory.CreateDirectory(directory);
                    }

                    _youtubeDataStore = new FileDataStore(Path.Combine(directory, _fileName), true);
                }

                return _youtubeDataStore;
            }
        }
    }
}
