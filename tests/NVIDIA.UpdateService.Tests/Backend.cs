using System;
using System.IO;
using System.Linq;
using System.Threading;
using NVIDIA.UpdateService.Backend;
using Xunit;

namespace NVIDIA.UpdateService.Tests
{
    /// <summary>
    /// The stand-in backend is one per process and reads the folder that an environment variable
    /// names, so the tests that load it run alone.
    /// </summary>
    [CollectionDefinition("Backend", DisableParallelization = true)]
    public class BackendCollection
    {
    }

    /// <summary>
    /// A stand-in folder of the test's own, and the backend loaded as a caller loads it.
    /// </summary>
    public sealed class Backend : IDisposable
    {
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "jaldevio-" + Guid.NewGuid().ToString("N"));

        public readonly NativeMethodAccessor Methods;

        public Backend(string updates = "", string applications = "")
        {
            Directory.CreateDirectory(Folder);
            File.WriteAllText(Path.Combine(Folder, "updates.txt"), updates);
            File.WriteAllText(Path.Combine(Folder, "applications.txt"), applications);
            Environment.SetEnvironmentVariable("JALDEVIO_STANDIN_FOLDER", Folder);
            Assert.True(ServiceLoader.Load(out Methods));
        }

        /// <summary>
        /// Waits for the background sends until the stand-in has recorded count lines.
        /// </summary>
        public string[] Records(int count)
        {
            var file = Path.Combine(Folder, "records.txt");
            for (var tries = 0; tries < 100; tries++, Thread.Sleep(50))
            {
                if (File.Exists(file) && File.ReadAllLines(file).Length >= count)
                    break;
            }
            Thread.Sleep(100);
            return File.Exists(file) ? File.ReadAllLines(file).OrderBy(x => x, StringComparer.Ordinal).ToArray() : new string[0];
        }

        public void Dispose()
        {
            ((IDisposable)Methods).Dispose();
            Environment.SetEnvironmentVariable("JALDEVIO_STANDIN_FOLDER", null);
            Directory.Delete(Folder, true);
        }
    }
}
