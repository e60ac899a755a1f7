/*
 * Opens keys under HKEY_LOCAL_MACHINE in the default registry view.
 */
using Microsoft.Win32;

namespace Touchstone.Infrastructure.Registry
{
    /// <summary>
    /// Opens keys of the machine's registry.
    /// </summary>
    public class RegistryService : IRegistryService
    {
        public IRegistryKeyService Open(RegistryLocation location, string path, bool createIfMissing)
        {
            var root = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Default);
            // OpenSubKey returns null for a missing key, which the wrapper reports as IsOpened
            // false; CreateSubKey opens the key or creates it, writable.
            var key = createIfMissing ? root.CreateSubKey(path) : root.OpenSubKey(path, true);
            return new RegistryKeyService(key);
        }
    }
}
