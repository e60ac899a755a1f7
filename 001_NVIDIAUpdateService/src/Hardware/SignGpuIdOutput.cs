/*
 * Sequential-layout signing result: an inline 32-byte hash, a version, device info, and a pointer
 * with a size for the signed data.
 */
using System;
using System.Runtime.InteropServices;

namespace NVIDIA.UpdateService.Hardware
{
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
    internal struct SignGpuIdOutput
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public byte[] ecidSha2Hash;

        public uint uCodeVersion;

        public SignGpuIdDeviceInfo deviceInfo;

        public IntPtr data;

        public uint dataSize;
    }
}
