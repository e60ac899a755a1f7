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
                !_scanningTask.IsCompleted)
            {
                return _scanningTask;
            }

            _scanningTask = RunCheckUpdatesNow(true, cts, progress);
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
                !_scanningTask.IsCompleted)
            {
                return _scanningTask;
            }

            if (_updatesCheckTask != null &&
                !_updatesCheckTask.IsCompleted)
            {
                return _updatesCheckTask;
            }

            _updatesCheckTask = RunCheckUpdatesNow(false, cts, progress);
            return _updatesCheckTask;
        }

        /// <summary>
        ///     Runs the native check on a task that completes with whether it succeeded, or is
        ///     cancelled through cts, and then reports completion.
        /// </summary>
        private Task<bool> RunCheckUpdatesNow(bool scanApplications, CancellationTokenSource cts, IProgress<bool> progress)
        {
            var token = cts == null ? CancellationToken.None : cts.Token;
            return Task.Factory.StartNew(() =>
            {
                var returnCode = NativeMethodAccessor.ExecuteNativeMethod(() => _checkUpdates(scanApplications));
                token.ThrowIfCancellationRequested();
                if (progress != null)
                {
                    progress.Report(true);
                }

                return returnCode == ReturnCode.RETURN_CODE_OK;
            }, token);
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
