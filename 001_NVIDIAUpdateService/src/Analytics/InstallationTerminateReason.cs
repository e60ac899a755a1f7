/*
 * Reasons an installation ended. Each value is a separate bit, so [Flags] lets several reasons be
 * OR-ed into one value and tested one by one.
 */
using System;

namespace NVIDIA.UpdateService.Analytics
{
    /// <summary>
    /// Statuses for an installation termination reason
    /// </summary>
    [Flags]
    public enum InstallationTerminateReason
    {
        InstallCancelled = 1,
        UacAccessDenied = 2,
        EmailRegistrationCancelled = 4,
        InstallFail = 8,
        PreInstallCheckFail = 0x10,
        ExtractionFailByMemory = 0x20,
        ExtractionFailByUnknownReason = 0x40,
        ErrorCheckInstallWait = 0x80,
        ErrorInstallCheckFail = 0x100
    }
}
