/*
 * Checks the file-backed store with its second constructor argument set to true. What it writes
 * does not hold the stored text in plain form, and it reads back. A file it did not write faults
 * the read. Its folder watcher reports other files changing as a refresh, but reports its own
 * deletion as a revoke.
 */
using System;
using System.IO;
using System.Threading;
using Touchstone.ExternalAuthentication.OAuth;
using Xunit;

namespace Touchstone.ExternalAuthentication.Tests
{
    public class FileDataStoreTests : IDisposable
    {
        /// <summary>
        /// A new GUID is made per instance, and xUnit builds one instance per test, so no two tests
        /// share a folder or its files.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "store-" + Guid.NewGuid().ToString("N"));

        public FileDataStoreTests()
        {
            Directory.CreateDirectory(_folder);
        }

        public void Dispose()
        {
            Directory.Delete(_folder, true);
        }

        [Fact]
        public void RoundTripsAValueThroughEncryption()
        {
            var store = new FileDataStore(Path.Combine(_folder, "session"), true);
            // Before anything is stored the file is missing, and the read gives null rather than
            // faulting.
            Assert.Null(store.GetAsync<UserSessionInfo>().Result);

            store.StoreAsync(new UserSessionInfo { Token = new TokenResponse { AccessToken = "plain-access-token" } });

            Assert.DoesNotContain("plain-access-token", File.ReadAllText(Path.Combine(_folder, "session")));
            Assert.Equal("plain-access-token", store.GetAsync<UserSessionInfo>().Result.Token.AccessToken);
        }

        [Fact]
        public void AFileThatIsNotEncryptedFaultsTheRead()
        {
            File.WriteAllText(Path.Combine(_folder, "session"), "not encrypted");
            var read = new FileDataStore(Path.Combine(_folder, "session"), true).GetAsync<UserSessionInfo>();

            // The fault surfaces through Result, which wraps it in AggregateException.
            Assert.Throws<AggregateException>(() => read.Result);
        }

        [Fact]
        public void DeletingItsOwnFileRevokesAndOtherChangesRefresh()
        {
            var file = Path.Combine(_folder, "session");
            var store = new FileDataStore(file, true);
            store.StoreAsync("value");
            // This lets the store's own write be reported before the handlers attach, so refreshed
            // can only be set by the later change to another file.
            Thread.Sleep(500);
            var refreshed = new ManualResetEventSlim();
            var revoked = new ManualResetEventSlim();
            string revokedPath = null;
            store.SessionRefreshed += (sender, args) => refreshed.Set();
            store.SessionRevoked += (sender, args) =>
            {
                revokedPath = args.Data;
                revoked.Set();
            };

            File.WriteAllText(Path.Combine(_folder, "other"), "x");
            Wait.For(refreshed);
            File.Delete(Path.Combine(_folder, "other"));
            // Deleting the other file must not count as a revoke, and the pause gives a wrongly
            // raised event time to arrive.
            Thread.Sleep(500);
            Assert.False(revoked.IsSet);

            store.DeleteAsync();
            Wait.For(revoked);
            // The revoke event carries the store's full file path.
            Assert.Equal(file, revokedPath);
            Assert.False(File.Exists(file));
        }
    }
}
