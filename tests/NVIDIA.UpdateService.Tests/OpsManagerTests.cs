using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using NVIDIA.UpdateService.Backend;
using NVIDIA.UpdateService.Ops;
using Xunit;

namespace NVIDIA.UpdateService.Tests
{
    [Collection("Backend")]
    public class OpsManagerTests
    {
        [Fact]
        public void ScansApplicationsAndLocatesTheirManifests()
        {
            var ready = Path.Combine(Path.GetTempPath(), "ops-ready");
            var pending = Path.Combine(Path.GetTempPath(), "ops-pending");
            Directory.CreateDirectory(ready);
            Directory.CreateDirectory(pending);
            File.WriteAllText(Path.Combine(ready, "manifest.xml"), "<manifest/>");
            // Removes any manifest left from an earlier run, so the wait below cannot finish at
            // once.
            File.Delete(Path.Combine(pending, "manifest.xml"));

            try
            {
                // Each application line is a name, optionally followed by a tab and a folder. The
                // entry "plain" has no folder, so it is scanned but has no manifest to locate.
                using (var backend = new Backend(applications: "ready\t" + ready + "\nplain\npending\t" + pending + "\n"))
                {
                    var ops = new OpsManager(backend.Methods);
                    // The list stays empty until a scan has run.
                    Assert.Empty((IList<string>)ops.GetScannedApplicationList().Result);

                    var progress = new Progress();
                    ops.ScanApplications(progress).Wait();
                    Assert.Equal(new[] { true }, progress.Reports);
                    Assert.Equal(new[] { "ready", "plain", "pending" }, (IList<string>)ops.GetScannedApplicationList().Result);

                    Assert.Equal(Path.Combine(ready, "manifest.xml"), ops.LocateVopsManifest("ready", CancellationToken.None).Result);
                    Assert.Equal(string.Empty, ops.LocateVopsManifest("plain", CancellationToken.None).Result);
                    // A name that was never scanned gives the same empty string as a name without
                    // a folder; it does not raise an error.
                    Assert.Equal(string.Empty, ops.LocateVopsManifest("unknown", CancellationToken.None).Result);

                    // The pending folder has no manifest yet, so this task keeps waiting instead
                    // of returning empty.
                    var located = ops.LocateVopsManifest("pending", CancellationToken.None);
                    Thread.Sleep(1500);
                    Assert.False(located.IsCompleted);
                    // Writing the manifest now is what lets the waiting task complete with its
                    // path.
                    File.WriteAllText(Path.Combine(pending, "manifest.xml"), "<manifest/>");
                    Assert.Equal(Path.Combine(pending, "manifest.xml"), located.Result);

                    File.Delete(Path.Combine(pending, "manifest.xml"));
                    var cts = new CancellationTokenSource();
                    cts.Cancel();
                    // The token is already cancelled, so the wait stops within the timeout and
                    // yields an empty string rather than a cancelled task.
                    located = ops.LocateVopsManifest("pending", cts.Token);
                    Assert.True(located.Wait(5000));
                    Assert.Equal(string.Empty, located.Result);
                }
            }
            finally
            {
                Directory.Delete(ready, true);
                Directory.Delete(pending, true);
            }
        }

        [Fact]
        public void LocatingFailsWhenTheBackendLacksTheOpsCalls()
        {
            var located = new OpsManager(new NullNativeMethod()).LocateVopsManifest("ready", CancellationToken.None);
            // The null methods lack the ops entry points, so the task faults and Wait wraps the
            // EntryPointNotFoundException in an AggregateException.
            var error = Assert.Throws<AggregateException>(() => located.Wait(5000));
            Assert.IsType<EntryPointNotFoundException>(error.InnerException);
        }
    }
}
