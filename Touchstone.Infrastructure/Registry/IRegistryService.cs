namespace Touchstone.Infrastructure.Registry
{
    public interface IRegistryService
    {
        /// <summary>
        /// Opens the key at path for reading and writing; it is created only when createIfMissing
        /// is set. The returned key reports IsOpened false when it could not be opened.
        /// </summary>
        IRegistryKeyService Open(RegistryLocation location, string path, bool createIfMissing);
    }
}
