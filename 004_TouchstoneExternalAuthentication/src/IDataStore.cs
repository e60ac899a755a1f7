/*
 * Declares storage for a session value with deletion and typed lookup, plus events for a refreshed
 * or revoked session.
 */
using System;
using System.Threading.Tasks;

namespace Touchstone.ExternalAuthentication
{
    public interface IDataStore
    {
        void StoreAsync<T>(T value);
        void DeleteAsync();
        Task<T> GetAsync<T>();
        event EventHandler<Yeast.EventArgs<string>> SessionRefreshed;
        event EventHandler<Yeast.EventArgs<string>> SessionRevoked;
    }
}
