/*
 * Holds the shared Imgur client credentials and one lazily built FileDataStore for the Imgur
 * session. The store's file sits in a ShareConnect folder under local application data, which is
 * created on first use. Every caller of ImgurDataStore therefore shares one file, one watcher and
 * one set of events.
 */
using System.IO;

namespace Touchstone.ExternalAuthentication.Imgur
{
    public static class ImgurConstSettings
    {
        private const string NvidiaFolder = "Nvidia";
        /// <summary>
        /// Fixed name of the session file inside the ShareConnect folder.
        /// </summary>
        private static string _fileName = "1010491D-A530-4B4C-8956-A15270E6C9A8";

        private static readonly ClientSecrets _connectClientSecrets = new ClientSecrets
                                                                      {
                                                                          ClientId = "YOUR_CLIENT_ID",
                                                                          ClientSecret =
                                                                              "YOUR_CLIENT_SECRET"
                                                                      };

        private static IDataStore _imgurDataStore;

        /// <summary>
        ///     Gets the connect client secrets.
        /// </summary>
        /// <value>
        ///     The connect client secrets.
        /// </value>
        public static ClientSecrets ConnectClientSecrets
        {
            get { return _connectClientSecrets; }
        }

        /// <summary>
        ///     Gets the imgur data store.
        /// </summary>
        /// <value>
        ///     The imgur data store.
        /// </value>
        public static IDataStore ImgurDataStore
        {
            // The store is built on the first get and returned unchanged afterwards. The folder is
            // created before the store because the store's watcher takes the parent folder as its
            // path, and FileSystemWatcher rejects a folder that does not exist.
            get
            {
                if ((_imgurDataStore == null))
                {
                    string directoryPath = Path.Combine(
                                                        System.Environment.GetFolderPath(
                                                                                        System.Environment.SpecialFolder
                                                                                            .LocalApplicationData),
                                                        NvidiaFolder, "ShareConnect");

                    if ((!Directory.Exists(directoryPath)))
                        Directory.CreateDirectory(directoryPath);

                    // fullPath true stops the store from prefixing the application data path a
                    // second time.
                    _imgurDataStore = new FileDataStore(Path.Combine(directoryPath, _fileName), true);
                }
                return _imgurDataStore;
            }
        }
    }
}
