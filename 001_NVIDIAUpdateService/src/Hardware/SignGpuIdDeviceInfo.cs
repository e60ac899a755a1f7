/*
 * Six 16-bit device identifiers in sequential layout, embedded inline in SignGpuIdOutput.
 * Reordering the fields changes the marshaled layout.
 */
using System.Runtime.InteropServices;

namespace NVIDIA.UpdateService.Hardware
{
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
    internal struct SignGpuIdDeviceInfo
    {
        public ushort vendorId;

        public ushort deviceId;

        public ushort subSystemId;

        public ushort subVendorId;

        public ushort revisionId;

        public ushort chipId;
    }
}
