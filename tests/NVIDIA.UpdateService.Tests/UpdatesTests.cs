using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using NVIDIA.UpdateService.Backend;
using NVIDIA.UpdateService.Updates;
using Xunit;

namespace NVIDIA.UpdateService.Tests
{
    [Collection("Backend")]
    public class UpdatesTests
    {
        [Fact]
        public void ChecksCompleteAndReportProgress()
        {
            using (var backend = new Backend(applications: "game"))
            {
                var checker = new UpdatesChecker(backend.Methods);
                var progress = new Progress();

                // A null cancellation source is accepted, and each call reports true once.
                Assert.True(checker.CheckUpdatesAsync(null, progress).Wait(10000));
                Assert.True(checker.ScanApplicationWithCheckUpdatesAsync(null, progress).Wait(10000));

                Assert.Equal(new[] { true, true }, progress.Reports);
                // Only the scanning variant fills the ops manager's scanned list, which here holds
                // the one application line.
                Assert.Equal(new[] { "game" }, (System.Collections.Generic.IList<string>)new Ops.OpsManager(backend.Methods).GetScannedApplicationList().Result);
            }
        }

        /// <summary>
        /// Adds nothing of its own. The test uses Set to register a single delegate, so only
        /// CheckUpdatesNow is backed.
        /// </summary>
        private class BlockingMethods : NativeMethodAccessor
        {
        }

        [Fact]
        public void ACallWhileACheckRunsGetsTheRunningTask()
        {
            var release = new ManualResetEventSlim();
            var methods = new BlockingMethods();
            // The delegate blocks until released, which keeps the first task running while the
            // calls below are made.
            methods.Set("CheckUpdatesNow", new NativeMethodSignature.CheckUpdatesNow(scan =>
            {
                release.Wait();
                return ReturnCode.RETURN_CODE_OK;
            }));
            var checker = new UpdatesChecker(methods);

            var scanning = checker.ScanApplicationWithCheckUpdatesAsync();
            Assert.Same(scanning, checker.ScanApplicationWithCheckUpdatesAsync());
            // Even a plain check made during a running scan gets the scan's task.
            Assert.Same(scanning, checker.CheckUpdatesAsync());
            release.Set();
            Assert.True(scanning.Wait(10000));
            // Once the running task has ended, the next call starts a new task.
            Assert.NotSame(scanning, checker.CheckUpdatesAsync());
        }

        [Fact]
        public void ACancelledCheckEndsCancelled()
        {
            using (var backend = new Backend())
            {
                var cts = new CancellationTokenSource();
                cts.Cancel();
                var progress = new Progress();
                var check = new UpdatesChecker(backend.Methods).CheckUpdatesAsync(cts, progress);

                // Wait surfaces the cancellation as an AggregateException, the task ends canceled,
                // and no progress is reported.
                Assert.Throws<AggregateException>(() => check.Wait(10000));
                Assert.True(check.IsCanceled);
                Assert.Empty(progress.Reports);
            }
        }

        [Fact]
        public void ListsCurrentAndRefreshedUpdates()
        {
            // Each update line is a type number, a version and a URL, separated by tabs. Types 0
            // and 4 come back as UPDATE_GRAPHICS and UPDATE_SELF.
            using (var backend = new Backend("0\t471.11\thttp://localhost/driver.exe\n4\t3.23\thttp://localhost/self.exe\n"))
            {
                var tracker = new UpdatesTracker(backend.Methods, new UpdatesChecker(backend.Methods));
                var progress = new Progress();

                var current = tracker.GetCurrentUpdatesAsync(null, progress).Result.Cast<UpdateInformation>().ToList();
                Assert.Equal(new[] { NotifiusUpdateType.UPDATE_GRAPHICS, NotifiusUpdateType.UPDATE_SELF }, current.Select(x => x.Type).ToArray());
                Assert.Equal("471.11", current[0].Version);
                Assert.Equal("http://localhost/self.exe", current[1].DownloadUrl);

                // Rewriting the file does not change the current list, which still has two
                // entries; only the refresh reads the single type-3 line, which comes back as
                // UPDATE_DRS.
                File.WriteAllText(Path.Combine(backend.Folder, "updates.txt"), "3\t1.0\thttp://localhost/drs.bin\n");
                Assert.Equal(2, tracker.GetCurrentUpdatesAsync().Result.Count);
                var refreshed = (UpdateInformation)tracker.GetRefreshedUpdatesAsync(null, progress).Result.Single();
                Assert.Equal(NotifiusUpdateType.UPDATE_DRS, refreshed.Type);
                // One report comes from the first listing and one from the refresh. The middle
                // call passed no progress.
                Assert.Equal(new[] { true, true }, progress.Reports);
            }
        }
    }
}
