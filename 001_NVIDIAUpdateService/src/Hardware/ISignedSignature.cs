/*
 * Read-only view of a signing result: device ids, hashed ECID, signed payload and ucode version.
 */
namespace NVIDIA.UpdateService.Hardware
{
    public interface ISignedSignature
    {
        int DeviceChipsetId { get; }

        int DeviceRevision { get; }

        byte[] HashedEcid { get; }

        byte[] SignedPayload { get; }

        int UcodeVersion { get; }
    }
}
