namespace Touchstone.Infrastructure.Registry
{
    /// <summary>
    /// The registry hive a key lives in.
    /// </summary>
    public enum RegistryLocation
    {
        LocalMachine = 1
    }
}
