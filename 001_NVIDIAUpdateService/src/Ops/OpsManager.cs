using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using log4net;
using NVIDIA.UpdateService.Backend;

namespace NVIDIA.UpdateService.Ops
{
    /// <summary>
    ///     OpsManager is used to manage visual ops
    /// </summary>
    public partial class OpsManager : IOpsManager
    {
        private static readonly ILog Logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private static readonly string VisualOpsManifestFileName = "manifest.xml";

        private readonly NativeMethodAccessor _nativeMethod;

        /// <summary>
        ///     Initializes a new instance of the <see cref="OpsManager" /> class.
        ///     Use given method to initial operations
        /// </summary>
        /// <param name="method">native method accessor</param>
        public OpsManager(NativeMethodAccessor method)
        {
            _nativeMethod = method;
        }

        /// <summary>
        ///     Locates current manifest using application identifier
        /// </summary>
        /// <param name="applicationIdentifier">application identifier</param>
        /// <param name="cts">cancellation token</param>
        /// <returns>already loaded manifest path</returns>
        public Task<string> LocateVopsManifest(string applicationIdentifier, CancellationToken cts)
        {
            var tcs = new TaskCompletionSource<string>();
            Task.Factory.StartNew(
                () =>
                {
                    var wait = new AutoResetEvent(false);

                    // initial read
                    var status = GetVisualOpsStatus(applicationIdentifier);
                    // Keeps polling about once a second while the status is NotReady. NotAvailable
                    // or Ready ends the loop at once, and so does a failed native read, which
                    // leaves the status as NotReady only if the native side wrote that value.
                    while (!cts.IsCancellationRequested && status == VopsStatus.NotReady)
                    {
                        status = GetVisualOpsStatus(applicationIdentifier);
                        wait.WaitOne(1000);
                    }
                    wait.Dispose();

                    var manifestPath = string.Empty;
                    if (status == VopsStatus.Ready)
                    {
                        // When GetVisualOpsPath fails and returns empty, the manifest path stays
                        // empty too.
                        var visualOpsPath = GetVisualOpsPath(applicationIdentifier);
                        if (visualOpsPath.Length != 0)
                        {
                            manifestPath = Path.Combine(visualOpsPath, VisualOpsManifestFileName);
                        }
                    }

                    // The delegate runs even when the token is already cancelled, so a cancelled
                    // search ends with what it found; a native call that throws faults the task.
                    tcs.SetResult(manifestPath);
                }).ContinueWith(task => tcs.SetException(task.Exception.InnerExceptions),
                    TaskContinuationOptions.OnlyOnFaulted);
            return tcs.Task;
        }

        /// <summary>
        ///     Gets current visual ops load status
        /// </summary>
        /// <param name="applicationIdentifier">ApplicationId</param>
        /// <returns>current visual ops status</returns>
        private VopsStatus GetVisualOpsStatus(string applicationIdentifier)
        {
            // call exported api to get status
            var getStatus = _nativeMethod.Load<NativeMethodSignature.VOPS_GetStatus>();
            // This default is what gets returned when the native call fails without writing the
            // status.
            VopsStatus status = VopsStatus.NotReady;
            ReturnCode returnCode = getStatus(applicationIdentifier, ref status);
            if (returnCode != ReturnCode.RETURN_CODE_OK)
            {
                Logger.WarnFormat("Failed to read visual ops status, {0}", returnCode);
            }

            return status;
        }

        /// <summary>
        ///     Gets visual ops payload path
        /// </summary>
        /// <param name="applicationIdentifier">ApplicationId</param>
        /// <returns>current visual ops path</returns>
        private string GetVisualOpsPath(string applicationIdentifier)
        {
            // call exported api
            var getPath = _nativeMethod.Load<NativeMethodSignature.VOPS_GetPath>();
            var pathPointer = IntPtr.Zero;
            ReturnCode returnCode = getPath(applicationIdentifier, ref pathPointer);
            if (returnCode != ReturnCode.RETURN_CODE_OK || pathPointer == IntPtr.Zero)
            {
                Logger.WarnFormat("Failed to get visual ops manifest path, {0}", returnCode);
                return string.Empty;
            }

            // The native side returns a UTF-16 string pointer; the memory is not freed here.
            return Marshal.PtrToStringUni(pathPointer);
        }
    }
}
