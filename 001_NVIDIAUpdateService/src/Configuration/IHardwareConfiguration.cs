namespace NVIDIA.UpdateService.Configuration
{
    /// <summary>
    /// The machine's memory, in bytes; the library's caller hands it in.
    /// </summary>
    public interface IHardwareConfiguration
    {
        long TotalSystemMemory { get; }

        long AvailableSystemMemory { get; }
    }
}
