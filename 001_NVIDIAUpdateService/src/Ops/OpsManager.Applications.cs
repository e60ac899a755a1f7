/*
 * Runs the backend's application scan and reads back the identifiers of the scanned applications,
 * each on a thread-pool task started by Task.Factory.StartNew. ScanApplications loads the
 * ScanApplications export and runs it through NativeMethodAccessor.ExecuteNativeMethod.
 * GetScannedApplicationList loads GetApplicationList and copies the backend's array of string
 * pointers into managed strings.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using NVIDIA.UpdateService.Backend;

namespace NVIDIA.UpdateService.Ops
{
    public partial class OpsManager
    {
        /// <summary>
        ///     Scan applications
        /// </summary>
        /// <param name="completedProgress">optional completed progress callback, isSucceed used for callback parameter</param>
        /// <returns>task of application scanning</returns>
        public Task ScanApplications(IProgress<bool> completedProgress = null)
        {
            return Task.Factory.StartNew(() =>
            {
                var scanApplications = _nativeMethod.Load<NativeMethodSignature.ScanApplications>();
                var returnCode = NativeMethodAccessor.ExecuteNativeMethod(() => scanApplications(), Logger);
                if (completedProgress != null)
                {
                    // Any return code other than RETURN_CODE_OK reports false; with no callback
                    // the outcome is not passed on.
                    completedProgress.Report(returnCode == ReturnCode.RETURN_CODE_OK);
                }
            });
        }

        /// <summary>
        /// Gets the identifiers of the scanned applications, those that LocateVopsManifest takes
        /// </summary>
        /// <returns>task to get a list of application identifiers</returns>
        public Task<object> GetScannedApplicationList()
        {
            return Task.Factory.StartNew<object>(() =>
            {
                var applications = new List<string>();
                var getApplicationList = _nativeMethod.Load<NativeMethodSignature.GetApplicationList>();
                var count = 0;
                var list = IntPtr.Zero;
                // Called directly rather than through ExecuteNativeMethod; on failure only a
                // warning is logged and an empty list is returned.
                ReturnCode returnCode = getApplicationList(ref count, ref list);
                if (returnCode != ReturnCode.RETURN_CODE_OK)
                {
                    Logger.WarnFormat("Failed to get scanned application list, {0}", returnCode);
                    return applications;
                }

                for (var i = 0; i < count; i++)
                {
                    // The list holds count pointers in IntPtr.Size slots, so with 8-byte pointers
                    // the third identifier's pointer is read at offset 16; each string is copied
                    // into managed memory.
                    applications.Add(Marshal.PtrToStringUni(Marshal.ReadIntPtr(list, i * IntPtr.Size)));
                }

                return applications;
            });
        }
    }
}
