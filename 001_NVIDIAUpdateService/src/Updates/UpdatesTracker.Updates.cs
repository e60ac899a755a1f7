using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using NVIDIA.UpdateService.Backend;

namespace NVIDIA.UpdateService.Updates
{
    /// <summary>
    /// One available update as the backend lists it. This is use for Marshling.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct UpdateInformation
    {
        public NotifiusUpdateType Type;

        [MarshalAs(UnmanagedType.LPWStr)]
        public string Version;

        [MarshalAs(UnmanagedType.LPWStr)]
        public string DownloadUrl;
    }

    public partial class UpdatesTracker
    {
        /// <summary>
        /// Get the refreshed updates list asynchronously
        /// </summary>
        /// <param name="cts">optional cancellation token source</param>
        /// <param name="progress">optional completed progress, This is will be used to report single completion by calling Report(true).</param>
        /// <returns>tasking of refreshed updates</returns>
        public async Task<IList<object>> GetRefreshedUpdatesAsync(CancellationTokenSource cts = null, IProgress<bool> progress = null)
        {
            await _updatesChecker.CheckUpdatesAsync(cts);
            return await GetCurrentUpdatesAsync(cts, progress);
        }

        /// <summary>
        /// Get current available updates asynchronously
        /// </summary>
        /// <param name="cts">optional cancellation token source</param>
        /// <param name="progress">optional completed progress, This is will be used to report single completion by calling Report(true).</param>
        /// <returns>Task of current available updates</returns>
        public Task<IList<object>> GetCurrentUpdatesAsync(CancellationTokenSource cts = null, IProgress<bool> progress = null)
        {
            return Task.Factory.StartNew<IList<object>>(() =>
            {
                var updates = new List<object>();
                var getUpdatesList = _methods.Load<NativeMethodSignature.GetUpdatesList>();
                var data = IntPtr.Zero;
                var number = 0;
                ReturnCode returnCode = getUpdatesList(ref data, ref number);
                if (returnCode != ReturnCode.RETURN_CODE_OK)
                {
                    Logger.WarnFormat("Failed to get updates list, {0}", returnCode);
                }
                else
                {
                    var size = Marshal.SizeOf(typeof(UpdateInformation));
                    for (var i = 0; i < number; i++)
                    {
                        updates.Add(Marshal.PtrToStructure(data + i * size, typeof(UpdateInformation)));
                    }
                }

                if (progress != null)
                {
                    progress.Report(true);
                }

                return updates;
            }, cts == null ? CancellationToken.None : cts.Token);
        }
    }
}
