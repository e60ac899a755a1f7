/*
 * An IServiceManager that always reports itself as Initialized, returns empty or freshly built
 * values for its settings and subsystems, and runs initialization callbacks immediately. Factory
 * and Disposing are the only members that keep state from one call to the next.
 */
using System;
using Nvidia.GameServices.Configuration;
using Yeast;

namespace Nvidia.GameServices.Null
{
    public class ServiceManager : IServiceManager
    {
        #region IServiceManager Implementation
        public IGameServiceEntityFactory Factory { get; set; }

        private EventHandler<EventArgs<IServiceManager>> _disposing = ( sender, args ) => { };
        public event EventHandler<EventArgs<IServiceManager>> Disposing
        {
            add { _disposing += value; }
            remove { _disposing -= value; }
        }

        public string ClientSettingsContent
        {
            get { return string.Empty; }
        }

        public ServiceManagerSettings ClientSettings
        {
            // Like DataValidator and Identity, this builds a new object on every read, so changes
            // made to one result are lost on the next read.
            get { return new ServiceManagerSettings(); }
        }

        public IDataValidator DataValidator
        {
            get { return new DataValidator(); }
        }

        public string DeviceId
        {
            get { return string.Empty; }
        }

        public IIdentityManager Identity
        {
            get { return new IdentityManager(); }
        }

        public ServiceManagerState State
        {
            get { return ServiceManagerState.Initialized; }
        }

        /// <summary>
        /// Calls the action synchronously on the caller's thread before returning, which matches
        /// State always reporting Initialized.
        /// </summary>
        public void OnInitialized( Action<IServiceManager> initializedAction )
        {
            initializedAction( this );
        }

        public bool TryInitialize( bool throwOnFailure = true )
        {
            return true;
        }
        #endregion

        #region IDisposable Implementation
        public void Dispose()
        {
            // Raises Disposing with this instance on every call, and there is no disposed flag, so
            // a second call raises it again.
            _disposing( this, new EventArgs<IServiceManager>( this ) );
        }
        #endregion

        #region IResourceManagerClient Implementation
        public IResourceManager Resources
        {
            get { return null; }
        }
        #endregion
    }
}
