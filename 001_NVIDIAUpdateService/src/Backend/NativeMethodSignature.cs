namespace NVIDIA.UpdateService.Backend
{
    using System;
    using NVIDIA.UpdateService.Analytics;

    /// <summary>
    /// One delegate type for each export of the native backend; the type name is the export name.
    /// </summary>
    internal static class NativeMethodSignature
    {
        /// <summary>
        /// Waits up to timeout milliseconds for the backend and returns an HRESULT.
        /// </summary>
        public delegate int EnsureThatBackendIsRunning(int timeout);

        public delegate ReturnCode EasyAPIInit();

        public delegate ReturnCode EasyAPIDeinit();

        public delegate ReturnCode TCSaveInformation(TargetedContentPresentationInfo[] presentationInfo, uint presentationCount, TargetedContentClickInfo[] clickInfo, uint clickCount);

        public delegate ReturnCode VOPS_GetStatus(string applicationIdentifier, ref VopsStatus status);

        /// <summary>
        /// Hands back the payload folder as a UTF-16 string that the backend owns.
        /// </summary>
        public delegate ReturnCode VOPS_GetPath(string applicationIdentifier, ref IntPtr path);

        public delegate ReturnCode CheckUpdatesNow(bool scanApplications);

        public delegate ReturnCode ScanApplications();

        /// <summary>
        /// Hands back count pointers to the UTF-16 identifiers of the scanned applications.
        /// </summary>
        public delegate ReturnCode GetApplicationList(ref int count, ref IntPtr applications);

        public delegate ReturnCode SetCheckFrequency(CheckFrequency frequency);

        public delegate ReturnCode GetCheckFrequency(ref CheckFrequency frequency);

        public delegate ReturnCode SetSearchBetaVersions(bool use);

        public delegate ReturnCode GetSearchBetaVersions(ref bool use);

        public delegate ReturnCode SetEnableUpdateType(NotifiusUpdateType type, bool flag);

        public delegate ReturnCode GetEnableUpdateType(NotifiusUpdateType type, ref bool flag);

        public delegate ReturnCode IsUpdateTypeSupported(NotifiusUpdateType type, ref bool flag);

        /// <summary>
        /// Hands back number UpdateInformation records that the backend owns.
        /// </summary>
        public delegate ReturnCode GetUpdatesList(ref IntPtr data, ref int number);

        public delegate ReturnCode SetEnableUpdates(bool flag);

        public delegate ReturnCode GetEnableUpdates(ref bool flag);

        public static readonly Type[] SignatureCollection =
        {
            typeof(EnsureThatBackendIsRunning), typeof(EasyAPIInit), typeof(EasyAPIDeinit), typeof(TCSaveInformation),
            typeof(VOPS_GetStatus), typeof(VOPS_GetPath), typeof(CheckUpdatesNow), typeof(ScanApplications),
            typeof(GetApplicationList), typeof(SetCheckFrequency), typeof(GetCheckFrequency),
            typeof(SetSearchBetaVersions), typeof(GetSearchBetaVersions), typeof(SetEnableUpdateType),
            typeof(GetEnableUpdateType), typeof(IsUpdateTypeSupported), typeof(GetUpdatesList),
            typeof(SetEnableUpdates), typeof(GetEnableUpdates)
        };
    }
}
