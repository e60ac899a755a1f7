namespace Nvidia.GameServices.Configuration
{
    /// <summary>
    /// Describes the logging levels.
    /// </summary>
    public enum LogLevel : byte
    {
        /// <summary>
        /// Log error messages.
        /// </summary>
        Error = (1 << 0), // 0x01

        /// <summary>
        /// Log error and info messages.
        /// </summary>
        Info = (0 << 0) // 0x00
    }
}
