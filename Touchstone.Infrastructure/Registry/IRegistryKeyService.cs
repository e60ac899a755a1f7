using System;

namespace Touchstone.Infrastructure.Registry
{
    public interface IRegistryKeyService : IDisposable
    {
        bool IsOpened { get; }

        /// <summary>
        /// True when the value exists; it is then converted to T.
        /// </summary>
        bool Read<T>(string name, out T value);

        void WriteDword(string name, int value);

        void Delete(string name);
    }
}
