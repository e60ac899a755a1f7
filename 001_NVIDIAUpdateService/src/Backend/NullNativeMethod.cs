/*
 * Accessor whose table is filled in the constructor with eleven stubs for update-settings
 * functions, each returning RETURN_CODE_NOTINIT. Set always throws, so the table cannot change
 * after construction. Any function not listed, such as TCSaveInformation or EasyAPIInit, makes
 * Load throw EntryPointNotFoundException. Initialize is not overridden, so it only logs.
 */
namespace NVIDIA.UpdateService.Backend
{
    using System;

    internal sealed class NullNativeMethod : NativeMethodAccessor
    {
        /// <summary>
        /// Throws on every call, so the stubs registered below cannot be replaced.
        /// </summary>
        public override void Set(string name, Delegate delegateFunc)
        {
            throw new NotSupportedException();
        }

        internal NullNativeMethod()
        {
            // InitializeMethods writes to MethodDict directly because Set is overridden to throw.
            InitializeMethods();
        }

        private void InitializeMethods()
        {
            // The stubs do not assign their ref arguments, so a caller sees its own count and
            // applications values unchanged after the call.
            NativeMethodSignature.GetApplicationList getApplicationListFunction = (ref int count, ref IntPtr applications) =>
            {
                return ReturnCode.RETURN_CODE_NOTINIT;
            };
            // Keyed by the delegate type name, which is the name Load looks up by default.
            MethodDict[typeof(NativeMethodSignature.GetApplicationList).Name] = getApplicationListFunction;

            NativeMethodSignature.SetCheckFrequency setCheckFrequencyFunction = freq =>
            {
                return ReturnCode.RETURN_CODE_NOTINIT;
            };
            MethodDict[typeof(NativeMethodSignature.SetCheckFrequency).Name] = setCheckFrequencyFunction;

            NativeMethodSignature.GetCheckFrequency getCheckFrequencyFunction = (ref CheckFrequency freq) =>
            {
                return ReturnCode.RETURN_CODE_NOTINIT;
            };
            MethodDict[typeof(NativeMethodSignature.GetCheckFrequency).Name] = getCheckFrequencyFunction;

            NativeMethodSignature.SetSearchBetaVersions setSearchBetaVersionsFunction = use =>
            {
                return ReturnCode.RETURN_CODE_NOTINIT;
            };
            MethodDict[typeof(NativeMethodSignature.SetSearchBetaVersions).Name] = setSearchBetaVersionsFunction;

            NativeMethodSignature.GetSearchBetaVersions getSearchBetaVersionsFunction = (ref bool use) =>
            {
                return ReturnCode.RETURN_CODE_NOTINIT;
            };
            MethodDict[typeof(NativeMethodSignature.GetSearchBetaVersions).Name] = getSearchBetaVersionsFunction;

            NativeMethodSignature.SetEnableUpdateType setEnableUpdateTypeFunction = (type, flag) =>
            {
                return ReturnCode.RETURN_CODE_NOTINIT;
            };
            MethodDict[typeof(NativeMethodSignature.SetEnableUpdateType).Name] = setEnableUpdateTypeFunction;

            NativeMethodSignature.GetEnableUpdateType getEnableUpdateTypeFunction = (NotifiusUpdateType type, ref bool flag) =>
            {
                return ReturnCode.RETURN_CODE_NOTINIT;
            };
            MethodDict[typeof(NativeMethodSignature.GetEnableUpdateType).Name] = getEnableUpdateTypeFunction;

            NativeMethodSignature.IsUpdateTypeSupported isUpdateTypeSupportedFunction = (NotifiusUpdateType type, ref bool flag) =>
            {
                return ReturnCode.RETURN_CODE_NOTINIT;
            };
            MethodDict[typeof(NativeMethodSignature.IsUpdateTypeSupported).Name] = isUpdateTypeSupportedFunction;

            NativeMethodSignature.GetUpdatesList getUpdatesListFunction = (ref IntPtr data, ref int number) =>
            {
                return ReturnCode.RETURN_CODE_NOTINIT;
            };
            MethodDict[typeof(NativeMethodSignature.GetUpdatesList).Name] = getUpdatesListFunction;

            NativeMethodSignature.SetEnableUpdates setEnableUpdatesFunction = flag =>
            {
                return ReturnCode.RETURN_CODE_NOTINIT;
            };
            MethodDict[typeof(NativeMethodSignature.SetEnableUpdates).Name] = setEnableUpdatesFunction;

            NativeMethodSignature.GetEnableUpdates getEnableUpdatesFunction = (ref bool flag) =>
            {
                return ReturnCode.RETURN_CODE_NOTINIT;
            };
            MethodDict[typeof(NativeMethodSignature.GetEnableUpdates).Name] = getEnableUpdatesFunction;
        }
    }
}
