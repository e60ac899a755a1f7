namespace NVIDIA.UpdateService.Analytics
{
    /// <summary>
    /// Targeted content item types, sent to the backend as record Ids. None is 0, which marks an
    /// empty record.
    /// </summary>
    public enum ContentType
    {
        StartedDriverInstall = 1,
        StartedSelfUpdate,
        SuccessfulDriverInstall,
        SuccessfulSelfUpdate,
        CancelledDriverInstall,
        UacElevationDenied,
        EmailCancel,
        ErrorCheckInstallWait,
        ErrorInstallFail,
        ErrorPreInstallCheckFail,
        ErrorInstallCheckFail,
        ExtractionFailByMemory,
        ExtractionFailByUnknownReason,
        UserRetainedWasCancel,
        UserRetainedWasEmailCancel,
        UserRetainedWasUacDenied,
        UserRetainedWasFailed,
        UserRetainedWasCheckInstallWait,
        UserRetainedWasPreInstallCheckFail,
        UserRetainedWasInstallCheckFail,
        UserRetainedWasFailedExtractionUnknown,
        UserRetainedWasFailedByMemory
    }
}
