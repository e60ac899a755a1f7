namespace NVIDIA.UpdateService.Backend
{
    /// <summary>
    /// Values are exchanged by reference with the native VOPS_GetStatus call and must match it.
    /// </summary>
    internal enum VopsStatus
    {
        /// <summary>
        ///     visual ops is not available
        /// </summary>
        NotAvailable = 0,

        /// <summary>
        ///     visual ops is not ready
        /// </summary>
        NotReady = 1,

        /// <summary>
        ///     visual ops is ready
        /// </summary>
        Ready = 2
    }
}
