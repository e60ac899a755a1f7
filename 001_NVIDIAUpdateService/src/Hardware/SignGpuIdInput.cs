/*
 * Sequential-layout request passed to native code for a GPU ID signature. The field order defines
 * the marshaled layout.
 */
using System;
using System.Runtime.InteropServices;
using NVIDIA.UpdateService.Backend;

namespace NVIDIA.UpdateService.Hardware
{
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
    internal struct SignGpuIdInput
    {
        public IntPtr Key;

        public uint KeySize;

        /// <summary>
        /// Marshals inline as exactly 16 bytes, the size of the nonce that SigningPayload builds.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public byte[] Nonce;

        public uint ProgramId;

        public uint SessionId;

        public SignGpuIdAlgorithm SignAlgorithm;
    }
}
