namespace NVIDIA.UpdateService.Configuration
{
    /// <summary>
    /// Each value is a byte multiplier, so a size in bytes divided by a unit gives that unit; for
    /// example, 3145728 / Megabyte = 3.
    /// </summary>
    public enum MemoryUnits : long
    {
        /// <summary>
        /// byte
        /// </summary>
        Byte = 1,

        /// <summary>
        /// kilobyte
        /// </summary>
        Kilobyte = 1024,

        /// <summary>
        /// megabyte
        /// </summary>
        Megabyte = 1024 * 1024,

        /// <summary>
        /// gigabyte
        /// </summary>
        Gigabyte = 1024 * 1024 * 1024
    }
}
