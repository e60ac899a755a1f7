/*
 * Runs the update service library end to end against a backend pointed at a temp folder. It writes
 * update, application and payload files there, loads the backend, and checks for and lists
 * updates. It scans applications, looks up their manifests, and records targeted content, reading
 * TerminateReason from a registry key. Last, it prints signing and memory values. Cleanup deletes
 * the folder, and the registry key only where this run created it.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Microsoft.Win32;
using NVIDIA.UpdateService.Analytics;
using NVIDIA.UpdateService.Backend;
using NVIDIA.UpdateService.Configuration;
using NVIDIA.UpdateService.Hardware;
using NVIDIA.UpdateService.Ops;
using NVIDIA.UpdateService.Updates;

namespace NVIDIA.UpdateService.Example
{
    internal static class Program
    {
        /// <summary>
        /// The key under HKEY_LOCAL_MACHINE whose TerminateReason value is printed after the
        /// content calls; writing there needs administrator rights.
        /// </summary>
        private const string KeyPath = @"Software\NVIDIA Corporation\Global\GFExperience";

        private class Progress : IProgress<bool>
        {
            public void Report(bool value)
            {
                Console.WriteLine("  progress: {0}", value);
            }
        }

        private class Hardware : IHardwareConfiguration
        {
            /// <summary>
            /// These are 16 GiB total and 6 GiB available, given in bytes as IHardwareConfiguration
            /// requires.
            /// </summary>
            public long TotalSystemMemory { get { return 17179869184; } }

            public long AvailableSystemMemory { get { return 6442450944; } }
        }

        private static void Main()
        {
            // The stand-in backend answers from this folder.
            var folder = Path.Combine(Path.GetTempPath(), "update-service-example");
            var payload = Path.Combine(folder, "racer-ops");
            Directory.CreateDirectory(payload);
            File.WriteAllText(Path.Combine(payload, "manifest.xml"), "<manifest/>");
            // One update per line, as tab-separated type, version and download url, the fields
            // printed from UpdateInformation below.
            File.WriteAllText(Path.Combine(folder, "updates.txt"),
                "0\t471.11\thttp://localhost/driver-471.11.exe\n4\t3.23.0\thttp://localhost/self-3.23.0.exe\n");
            // racer is listed with the payload folder holding manifest.xml; notepad has no folder.
            File.WriteAllText(Path.Combine(folder, "applications.txt"), "racer\t" + payload + "\nnotepad\n");
            // Removes records from an earlier run so only this run's are printed; File.Delete does
            // nothing for a missing file.
            File.Delete(Path.Combine(folder, "records.txt"));
            Environment.SetEnvironmentVariable("JALDEVIO_STANDIN_FOLDER", folder);

            // The backend library lies beside this program, where Load looks for it.
            NativeMethodAccessor methods;
            // Load reports whether the backend loaded and hands out the accessor that every class
            // below uses.
            Console.WriteLine("backend loaded: {0}", ServiceLoader.Load(out methods));

            var checker = new UpdatesChecker(methods);
            Console.WriteLine("checking for updates");
            checker.CheckUpdatesAsync(null, new Progress()).Wait();
            // GetRefreshedUpdatesAsync checks again before reading the list, so updates are
            // checked twice; the list holds boxed UpdateInformation values that the foreach
            // unboxes.
            foreach (UpdateInformation update in new UpdatesTracker(methods, checker).GetRefreshedUpdatesAsync().Result)
                Console.WriteLine("update: {0} {1} {2}", update.Type, update.Version, update.DownloadUrl);

            var ops = new OpsManager(methods);
            ops.ScanApplications(new Progress()).Wait();
            // The list comes back typed as object, so it is cast before enumerating.
            foreach (string application in (System.Collections.IEnumerable)ops.GetScannedApplicationList().Result)
                Console.WriteLine("application {0}: manifest '{1}'", application, ops.LocateVopsManifest(application, CancellationToken.None).Result);

            // Records whether the key existed, so that cleanup deletes only a key that this run
            // created.
            var createdKey = Registry.LocalMachine.OpenSubKey(KeyPath) == null;
            Registry.LocalMachine.CreateSubKey(KeyPath).Dispose();
            var content = new TargetedContent(methods);
            content.CollectElementClick(ContentType.StartedSelfUpdate, "banner");
            content.CollectElementsPresentationInformation(ContentType.StartedDriverInstall, 12);
            content.CollectElementClick(ContentType.ErrorInstallFail);
            Thread.Sleep(1000);
            using (var key = Registry.LocalMachine.OpenSubKey(KeyPath))
                Console.WriteLine("TerminateReason after the failure: {0}", key.GetValue("TerminateReason"));
            content.CollectSuccessfulInstallation("http://localhost/driver-471.11.exe");
            Thread.Sleep(1000);
            // The ?? prints (deleted) when TerminateReason no longer exists after the successful
            // installation.
            using (var key = Registry.LocalMachine.OpenSubKey(KeyPath))
                Console.WriteLine("TerminateReason after the success: {0}", key.GetValue("TerminateReason") ?? "(deleted)");
            if (createdKey)
                Registry.LocalMachine.DeleteSubKey(KeyPath);
            foreach (var record in File.ReadAllLines(Path.Combine(folder, "records.txt")))
                Console.WriteLine("recorded: {0}", record.Replace('\t', ' '));

            var signing = new SigningPayload(SignGpuIdAlgorithm.EcidSignRsa2048, "AQID%2B%2F8%3D", "00112233445566778899AABBCCDDEEFF", "3.23", "471.11");
            // ProgramId prints as eight hex digits, and BitConverter.ToString prints byte arrays
            // as dash-separated hex pairs.
            Console.WriteLine("signing payload: key {0}, program id {1:X8}, nonce {2}",
                BitConverter.ToString(signing.PublicKey), signing.ProgramId, BitConverter.ToString(signing.Nonce));
            // Item1 is the total and Item2 the available memory, as the printed labels read.
            var memory = new Hardware().GetConvertedSystemMemory(MemoryUnits.Gigabyte);
            Console.WriteLine("memory: {0} GB total, {1} GB available", memory.Item1, memory.Item2);

            ((IDisposable)methods).Dispose();
            // The recursive delete removes the payload folder, the input files and the records
            // together.
            Directory.Delete(folder, true);
        }
    }
}
