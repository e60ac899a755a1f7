/*
 * Wraps one RegistryKey, which is null when opening failed. Reads convert the stored value to the
 * requested type, and Dispose closes the key.
 */
using System;
using Microsoft.Win32;

namespace Touchstone.Infrastructure.Registry
{
    /// <summary>
    /// One opened registry key, or none when it could not be opened.
    /// </summary>
    public class RegistryKeyService : IRegistryKeyService
    {
        private readonly RegistryKey _key;

        public RegistryKeyService(RegistryKey key)
        {
            _key = key;
        }

        public bool IsOpened
        {
            get { return _key != null; }
        }

        public bool Read<T>(string name, out T value)
        {
            var stored = _key.GetValue(name);
            if (stored == null)
            {
                value = default(T);
                return false;
            }

            // Enums are built from the stored number, so a DWORD of 3 read as an enum gives the
            // member whose value is 3; other types go through Convert.ChangeType.
            value = typeof(T).IsEnum ? (T)Enum.ToObject(typeof(T), stored) : (T)Convert.ChangeType(stored, typeof(T));
            return true;
        }

        public void WriteDword(string name, int value)
        {
            _key.SetValue(name, value, RegistryValueKind.DWord);
        }

        public void Delete(string name)
        {
            // Passing false means a missing value is ignored instead of throwing.
            _key.DeleteValue(name, false);
        }

        public void Dispose()
        {
            _key?.Dispose();
        }
    }
}
