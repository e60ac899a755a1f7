/*
 * Holds the fixed Twitch sign-in settings: the client credentials, the scopes requested when
 * connecting, and one lazily created file data store that all Twitch session code reads from and
 * writes to.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Touchstone.ExternalAuthentication.Twitch
{
    public static class TwitchAuthConstSettings
    {
        #region Fields

        /// <summary>
        /// Null until TwitchDataStore is first read; after that every caller gets this same
        /// instance, which matters because the session provider compares event senders against it
        /// by reference.
        /// </summary>
        private static IDataStore _twitchDataStore;
        
        private static string _fileName = "2BCD7590-6431-C40B-1AC2-569B1ED5GT";

        #endregion

        #region Properties

        private static readonly ClientSecrets _connectClientSecrets = new ClientSecrets
        {
            ClientId = "YOUR_CLIENT_ID",
            ClientSecret = "YOUR_CLIENT_SECRET"
        };

        public static ClientSecrets ConnectClientSecrets
        {
            get 
            {
                return _connectClientSecrets;
            }
        }

        private static readonly IEnumerable<string> _connectScopes = new List<string> { "user_read", "channel_read", "channel_editor", "channel_commercial", "sdk_broadcast", "chat_login", "metadata_events_edit" };

        public static IEnumerable<string> ConnectScopes
        {
            get 
            {
                return _connectScopes;
            }
        }

        private const string NvidiaFolder = "Nvidia";

        public static IDataStore TwitchDataStore
        {
            get 
            {
                // On first use, builds a folder path under the local application data folder,
                // creates the folder if it is absent, and opens a FileDataStore on the fixed file
                // name inside it.
                if (_twitchDataStore == null)
                {
                    var dataStoreFolderPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), NvidiaFolder, "ShareConnect");

                    if (!Directory.Exists(dataStoreFolderPath))
                        Directory.CreateDirectory(dataStoreFolderPath);

                    _twitchDataStore = new FileDataStore(Path.Combine(dataStoreFolderPath, _fileName), true);
                }
                return _twitchDataStore;
            }
        }

        #endregion
    }
}
