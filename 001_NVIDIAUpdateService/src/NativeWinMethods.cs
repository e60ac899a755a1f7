using System;
using System.Runtime.InteropServices;

namespace NVIDIA.UpdateService
{
    /// <summary>
    ///     This class is used to wrap Win32 kernel APIs
    /// </summary>
    public static class NativeWinMethods
    {
        /// <summary>
        ///     The GetProcAddress function retrieves the address of an exported function or variable from the specified dynamic-link library (DLL).
        /// </summary>
        [DllImport("kernel32", SetLastError = true)]
        public static extern IntPtr GetProcAddress(IntPtr hModule, string lpProcName);

        /// <summary>
        ///     Loads the specified module into the address space of the calling process
        /// </summary>
        [DllImport("kernel32", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern IntPtr LoadLibrary([MarshalAs(UnmanagedType.LPTStr)] string lpFileName);
    }
}
