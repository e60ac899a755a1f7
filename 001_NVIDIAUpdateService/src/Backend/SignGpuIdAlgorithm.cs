namespace NVIDIA.UpdateService.Backend
{
    /// <summary>
    ///     This enumeration describes what algorithm will be used to sign GPU ID
    /// </summary>
    public enum SignGpuIdAlgorithm
    {
        /// <summary>
        ///     ECID sig with RSA-1024
        /// </summary>
        EcidSignRsa1024 = 0,

        /// <summary>
        ///     ECID sig with RSA-2048
        /// </summary>
        EcidSignRsa2048 = 1,
    };
}
