using System;
using System.Threading;
using System.Threading.Tasks;

namespace NVIDIA.UpdateService.Updates
{
    /// <summary>
    ///     Check Updates
    /// </summary>
    public interface IUpdatesChecker
    {
        /// <summary>
        ///     Scan applications with checking updates
        /// </summary>
        /// <param name="cts">optional cancellation token</param>
        /// <param name="progress">optional progress callback</param>
        /// <returns>task of application scanning and updates check</returns>
        Task ScanApplicationWithCheckUpdatesAsync(CancellationTokenSource cts = null, IProgress<bool> progress = null);

        /// <summary>
        ///     Check updates information
        /// </summary>
        /// <param name="cts">optional cancellation token</param>
        /// <param name="progress">optional progress callback. bool is used to indicate whether progress is complete or not</param>
        /// <returns>task of update check</returns>
        Task CheckUpdatesAsync(CancellationTokenSource cts = null, IProgress<bool> progress = null);
    }
}
