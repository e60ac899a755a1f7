using System;
using Microsoft.Win32;
using NVIDIA.UpdateService.Analytics;
using Xunit;

namespace NVIDIA.UpdateService.Tests
{
    [Collection("Backend")]
    public class TargetedContentTests : IDisposable
    {
        private const string KeyPath = @"Software\NVIDIA Corporation\Global\GFExperience";

        /// <summary>
        /// A field initializer runs before the constructor body, so this records whether the key
        /// existed before the constructor creates it.
        /// </summary>
        private readonly bool _created = Registry.LocalMachine.OpenSubKey(KeyPath) == null;

        public TargetedContentTests()
        {
            // Opens or creates the key and releases the handle at once. Reads go through
            // StoredReason.
            Registry.LocalMachine.CreateSubKey(KeyPath).Dispose();
        }

        /// <summary>
        /// Opened anew for each read: a key handle kept open does not see other handles' writes.
        /// </summary>
        private static object StoredReason()
        {
            using (var key = Registry.LocalMachine.OpenSubKey(KeyPath))
                return key.GetValue("TerminateReason");
        }

        public void Dispose()
        {
            using (var key = Registry.LocalMachine.OpenSubKey(KeyPath, true))
                key.DeleteValue("TerminateReason", false);
            if (_created)
                Registry.LocalMachine.DeleteSubKey(KeyPath);
        }

        [Fact]
        public void ClicksAndPresentationsReachTheBackend()
        {
            using (var backend = new Backend())
            {
                var content = new TargetedContent(backend.Methods);
                content.CollectElementClick(ContentType.StartedSelfUpdate, "banner");
                content.CollectElementClick(ContentType.SuccessfulSelfUpdate);
                content.CollectElementsPresentationInformation(ContentType.StartedDriverInstall, 12);
                content.CollectInitiatedInstallation("http://localhost/d.exe");

                // Records sorts its lines ordinally, so this order is not the order of the calls.
                // The click with no element name ends in an empty field.
                Assert.Equal(new[]
                {
                    "click\t1\t1\thttp://localhost/d.exe",
                    "click\t2\t1\tbanner",
                    "click\t4\t1\t",
                    "presentation\t1\t12\t1"
                }, backend.Records(4));
            }
        }

        [Fact]
        public void FailuresAreStoredAndReportedByTheNextSuccess()
        {
            using (var backend = new Backend())
            {
                var content = new TargetedContent(backend.Methods);
                content.CollectCancelledDriverInstallation("http://localhost/d.exe");
                // Waiting for each background send keeps the sends in order, so the denial below
                // is stored after the cancellation has been recorded.
                backend.Records(1);
                content.CollectElementClick(ContentType.UacElevationDenied);
                backend.Records(2);
                // The denial leaves its reason stored rather than sent alone.
                Assert.Equal(3, (int)StoredReason());

                content.CollectSuccessfulInstallation("http://localhost/d.exe");
                // Two earlier records plus the three below make five: the success, along with
                // records for the stored failure.
                var records = backend.Records(5);
                Assert.Contains("click\t3\t1\thttp://localhost/d.exe", records);
                Assert.Contains("click\t14\t1\t", records);
                Assert.Contains("click\t16\t1\t", records);
                // Reporting the stored failure removes the registry value.
                Assert.Null(StoredReason());
            }
        }

        [Fact]
        public void AnEmptyRecordIsNotSent()
        {
            using (var backend = new Backend())
            {
                new TargetedContent(backend.Methods).SendCollectedInformation(default(TargetedContentClickInfo), default(TargetedContentPresentationInfo));
                Assert.Empty(backend.Records(1));
            }
        }
    }
}
