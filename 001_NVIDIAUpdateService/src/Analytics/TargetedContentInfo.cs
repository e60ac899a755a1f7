using System.Runtime.InteropServices;

namespace NVIDIA.UpdateService.Analytics
{
    /// <summary>
    /// Content item click information. This is use for Marshling. DO NOT CHANGE!!
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct TargetedContentClickInfo
    {
        /// <summary>
        /// Content Id
        /// </summary>
        [MarshalAs(UnmanagedType.I4)]
        public int Id;

        /// <summary>
        /// Numbers of clicks
        /// </summary>
        [MarshalAs(UnmanagedType.I4)]
        public int TotalClicks;

        /// <summary>
        /// Url string
        /// </summary>
        [MarshalAs(UnmanagedType.LPWStr)]
        public string ClickedUrl;
    }

    /// <summary>
    /// Content item presentation information. This is use for Marshling. DO NOT CHANGE!!
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct TargetedContentPresentationInfo
    {
        /// <summary>
        /// Content Id
        /// </summary>
        [MarshalAs(UnmanagedType.I4)]
        public int Id;

        /// <summary>
        /// total seconds item was present on UI
        /// </summary>
        [MarshalAs(UnmanagedType.I4)]
        public int TotalSeconds;

        /// <summary>
        /// Numbers of presentations
        /// </summary>
        [MarshalAs(UnmanagedType.I4)]
        public int TotalCount;
    }
}
