using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace NVIDIA.UpdateService.Updates
{
    /// <summary>
    /// The refreshed list is built by triggering a new check, while the current list returns what
    /// is already known. Progress reports completion once with Report(true).
    /// </summary>
    public interface IUpdatesTracker
    {
        /// <summary>
        /// Get the refreshed updates list asynchronously
        /// </summary>
        /// <param name="cts">optional cancellation token source</param>
        /// <param name="progress">optional completed progress, This is will be used to report single completion by calling Report(true).</param>
        /// <returns>tasking of refreshed updates</returns>
        Task<IList<object>> GetRefreshedUpdatesAsync(CancellationTokenSource cts = null, IProgress<bool> progress = null);

        /// <summary>
        /// Get current available updates asynchronously
        /// </summary>
        /// <param name="cts">optional cancellation token source</param>
        /// <param name="progress">optional completed progress, This is will be used to report single completion by calling Report(true).</param>
        /// <returns>Task of current available updates</returns>
        Task<IList<object>> GetCurrentUpdatesAsync(CancellationTokenSource cts = null, IProgress<bool> progress = null);
    }
}
