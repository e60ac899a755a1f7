/*
 * Read-only inputs for a GPU ID signing request. SigningPayload builds them, and they match the
 * fields of SignGpuIdInput.
 */
using NVIDIA.UpdateService.Backend;

namespace NVIDIA.UpdateService.Hardware
{
    public interface ISigningPayload
    {
        SignGpuIdAlgorithm Algorithm { get; }

        byte[] Nonce { get; }

        uint ProgramId { get; }

        byte[] PublicKey { get; }

        uint SessionId { get; }
    }
}
