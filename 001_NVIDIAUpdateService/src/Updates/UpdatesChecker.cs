using System;
using System.Threading;
using System.Threading.Tasks;
using log4net;
using NVIDIA.UpdateService.Backend;

namespace NVIDIA.UpdateService.Updates
{
    /// <summary>
    ///     updates checker and notifier
    /// </summary>
    public class UpdatesChecker : IUpdatesChecker
    {
        private readonly NativeMethodSignature.CheckUpdatesNow _checkUpdates;
        private Task _scanningTask;
        private Task _updatesCheckTask;

        /// <summary>
        ///     Scan applications with checking updates
        /// </summary>
        /// <param name="cts">optional cancellation token</param>
        /// <param name="progress">optional progress callback</param>
        /// <returns>task of application scanning and updates check</returns>
        public Task ScanApplicationWithCheckUpdatesAsync(CancellationTokenSource cts = null, IProgress<bool> progress = null)
        {
            if (_scanningTask != null &&
                _scanningTask.Status == TaskStatus.Running)
            {
                return _scanningTask;
            }

            // No code shown completes this source, and cts and progress are not used.
            var tcs = new TaskCompletionSource<bool>();
            _scanningTask = tcs.Task;
            return _scanningTask;
        }

        /// <summary>
        ///     Check updates information
        /// </summary>
        /// <param name="cts">optional cancellation token</param>
        /// <param name="progress">optional progress callback. bool is used to indicate whether progress is complete or not</param>
        /// <returns>task of update check</returns>
        public Task CheckUpdatesAsync(CancellationTokenSource cts = null, IProgress<bool> progress = null)
        {
            if (_scanningTask != null &&
                _scanningTask.Status == TaskStatus.Running)
            {
                return _scanningTask;
            }

            if (_updatesCheckTask != null &&
                _updatesCheckTask.Status == TaskStatus.Running)
            {
                return _updatesCheckTask;
            }

            var tcs = new TaskCompletionSource<bool>();
            _updatesCheckTask = tcs.Task;
            return _updatesCheckTask;
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="UpdatesChecker" /> class.
        /// </summary>
        public UpdatesChecker(NativeMethodAccessor methods)
        {
            // The parameter name is not supplied to the exception.
            if (methods == null)
            {
                throw new ArgumentNullException();
            }

            // Throws if the accessor has no CheckUpdatesNow delegate.
            _checkUpdates = methods.Load<NativeMethodSignature.CheckUpdatesNow>();
        }
    }
}
