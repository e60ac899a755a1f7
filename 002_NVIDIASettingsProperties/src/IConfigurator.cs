namespace NVIDIA.Settings
{
    /// <summary>
    /// A source of settings that GetProperties can wrap; only Configurator is accepted there.
    /// </summary>
    public interface IConfigurator
    {
    }
}
