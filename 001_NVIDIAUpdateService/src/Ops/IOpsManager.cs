using System;
using System.Threading;
using System.Threading.Tasks;

namespace NVIDIA.UpdateService.Ops
{
    /// <summary>
    /// Contract for scanning applications and locating optimization manifests.
    /// </summary>
    public interface IOpsManager
    {
        /// <summary>
        ///     Scan applications
        /// </summary>
        /// <param name="completedProgress">optional completed progress callback, isSucceed used for callback parameter</param>
        /// <returns>task of application scanning</returns>
        Task ScanApplications(IProgress<bool> completedProgress = null);

        /// <summary>
        /// Gets scanned application list
        /// </summary>
        /// <returns>task to get a list of application</returns>
        Task<object> GetScannedApplicationList();

        /// <summary>
        ///     Locates current manifest using application identifier
        /// </summary>
        /// <param name="applicationIdentifier">application identifier</param>
        /// <param name="cts">cancellation token</param>
        /// <returns>already loaded manifest path</returns>
        Task<string> LocateVopsManifest(string applicationIdentifier, CancellationToken cts);
    }
}
