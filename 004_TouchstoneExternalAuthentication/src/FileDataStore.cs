/*
 * Keeps one serialized value in an encrypted file and reports outside changes to it. Values are
 * turned into JSON and passed through Encryptor on the way in, then decrypted and deserialized on
 * the way out. A FileSystemWatcher on the file's folder turns deletion of this file into
 * SessionRevoked and other writes into SessionRefreshed.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Flame.Core.Cryptography;
using Newtonsoft.Json;
using Yeast;

namespace Touchstone.ExternalAuthentication
{
    internal class FileDataStore : IDataStore
    {
        private const string NvidiaFolder = "Nvidia";
        private readonly string _filePath;
        private readonly FileSystemWatcher _fileSystemWatcher;

        internal ISymmetricEncryptor Encryptor { get; set; }

        /// <summary>
        /// Both events start with an empty handler, so raising them needs no null check.
        /// </summary>
        public event EventHandler<EventArgs<string>> SessionRefreshed = delegate { };
        public event EventHandler<EventArgs<string>> SessionRevoked = delegate { };

        /// <summary>
        /// With fullPath false, a name such as abc is placed inside a fixed subfolder of the local
        /// application data folder; with true the path is used as given. A null path returns before
        /// any field is set.
        /// </summary>
        public FileDataStore(string filePath, bool fullPath = false)
        {
            if (filePath == null)
            {
                return;
            }

            _filePath = fullPath
                                    ? filePath
                                    : Path.Combine(
                                                  Environment.GetFolderPath(
                                                                           Environment.SpecialFolder.LocalApplicationData),
                                                  NvidiaFolder,
                                                  filePath);

            _fileSystemWatcher = new FileSystemWatcher();
            // The watcher covers the whole parent folder, so OnChanged also sees events for other
            // files there.
            _fileSystemWatcher.Path = Directory.GetParent(_filePath).FullName;
                                               
            // Reads are left out: each listener reloads the file, and a read that counted as a
            // change would raise SessionRefreshed again, without end.
            _fileSystemWatcher.NotifyFilter = NotifyFilters.LastWrite | NotifyFilters.FileName;
            _fileSystemWatcher.Changed += OnChanged;
            _fileSystemWatcher.Deleted += OnChanged;
            _fileSystemWatcher.EnableRaisingEvents = true;
            Encryptor = new SymmetricEncryptor();
        }


        /// <summary>
        /// Deletions count only when the name matches this store's file; any other change in the
        /// folder raises SessionRefreshed with that file's path.
        /// </summary>
        private void OnChanged(object sender, FileSystemEventArgs e)
        {
            if (e.ChangeType == WatcherChangeTypes.Deleted)
            {
                if (e.Name == Path.GetFileName(_filePath))
                {
                    SessionRevoked(this, new EventArgs<string>(e.FullPath));
                }
                    
            }
            else
            {
                SessionRefreshed(this, new EventArgs<string>(e.FullPath));
            }
            
        }

        /// <summary>
        /// The write finishes before the method returns, and the watcher sees it as a change and
        /// raises SessionRefreshed.
        /// </summary>
        public void StoreAsync<T>(T value)
        {
            var json = JsonConvert.SerializeObject(value);

            if (_filePath != null)
            {
                CheckExistenceAndCreateHiddenFile(_filePath);
            }
            
            Encryptor.EncryptTextToFile(json,new Uri(_filePath), true);
        }

        /// <summary>
        /// Deleting the file makes the watcher raise SessionRevoked; a missing file is ignored.
        /// </summary>
        public void DeleteAsync()
        {
            if (File.Exists(_filePath))
            {
                var info = new FileInfo(_filePath);
                info.Delete();
            }
        }

        /// <summary>
        /// Completes before returning: a missing file gives default(T), and a decrypt or JSON
        /// failure comes back as a faulted task instead of a throw.
        /// </summary>
        public Task<T> GetAsync<T>()
        {
            var tcs = new TaskCompletionSource<T>();
            if (File.Exists(_filePath))
            {
                try
                {
                    string text = Encryptor.DecryptFileToText(new Uri(_filePath));
                    tcs.SetResult(JsonConvert.DeserializeObject<T>(text));
                }
                catch (Exception ex)
                {
                    tcs.SetException(ex);
                }
            }
            else
            {
                tcs.SetResult(default(T));
            }
            return tcs.Task;
        }

        /// <summary>
        /// Hidden is set only on a file created here; an existing file keeps its attributes.
        /// </summary>
        private void CheckExistenceAndCreateHiddenFile(string filePath)
        {
            if (!File.Exists(filePath))
            {
                var stream = File.Create(filePath);
                stream.Close();
                //if file is not there then hidden the file becase it is an for internal repo file.
                File.SetAttributes(filePath, FileAttributes.Hidden);
            }
        }
    }
}
