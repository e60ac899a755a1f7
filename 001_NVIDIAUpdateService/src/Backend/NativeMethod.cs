/*
 * Starts the native backend and then EasyAPI in Initialize, and shuts EasyAPI down in Dispose,
 * using delegates that must already be registered through Set. Load throws at any step whose
 * delegate is missing.
 */
namespace NVIDIA.UpdateService.Backend
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.InteropServices;

    [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope", Justification = "Objects are disposed in dispose")]
    internal sealed class NativeMethod : NativeMethodAccessor, IDisposable
    {
        // Default timeout for backend initialization.
        private const int BackendInitTimeOut = 15000;

        public override void Initialize()
        {
            // Marshal.ThrowExceptionForHR turns a failing HRESULT into an exception, so
            // EasyAPIInit runs only after the backend reports that it is running.
            var hresultEnsureThatBackendIsRunning = Load<NativeMethodSignature.EnsureThatBackendIsRunning>()(BackendInitTimeOut);
            Marshal.ThrowExceptionForHR(hresultEnsureThatBackendIsRunning);

            var resultEasyApiInit = Load<NativeMethodSignature.EasyAPIInit>()();
            if (resultEasyApiInit == ReturnCode.RETURN_CODE_OK)
            {
                Logger.InfoFormat("NativeMethod Initialized properly");
            }
            else
            {
                Logger.FatalFormat("Backend Init failed with result : {0}", resultEasyApiInit);
                throw new TypeLoadException("Failed to initialize EasyAPI");
            }
        }

        #region IDisposable

        public void Dispose()
        {
            var deinit = Load<NativeMethodSignature.EasyAPIDeinit>();
            deinit();
        }
        #endregion
    }
}
