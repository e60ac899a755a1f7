using System;
using Nvidia.GameServices.Configuration;
using Yeast;

namespace Nvidia.GameServices
{
    /// <summary>
    ///     <para>
    ///         Service manager responsible for initializing an NVIDIA service identity stack
    ///         and authenticating the client and user against services.
    ///     </para>
    /// </summary>
    public interface IServiceManager : IDisposable
    {
        /// <summary>
        ///     <para>
        ///         Occurs when the service manager is disposing of itself, releasing resources,
        ///         and preparing to quit running.
        ///     </para>
        /// </summary>
        event EventHandler<EventArgs<IServiceManager>> Disposing;

        /// <summary>
        ///     <para>
        ///         Client settings content (serialized JSON string),
        ///         where each entry defines a "server"/"client" combination associated with an application id.
        ///     </para>
        /// </summary>
        string ClientSettingsContent { get; }

        /// <summary>
        /// Client settings for the given <see cref="ServiceManagerSettings.ClientId" />. Is null
        /// if the given client ID is not in the client settings content.
        /// </summary>
        ServiceManagerSettings ClientSettings { get; }

        /// <summary>
        ///     <para>
        ///         Globally unique device identifier.
        ///     </para>
        /// </summary>
        string DeviceId { get; }

        /// <summary>
        /// Factory associate with PRIMARY service manager
        /// </summary>
        IGameServiceEntityFactory Factory { get; set; }

        /// <summary>
        ///     <para>
        ///         Data validator to determine data meets given criteria.
        ///     </para>
        /// </summary>
        IDataValidator DataValidator { get; }

        /// <summary>
        ///     <para>
        ///         Identity API for accessing user account profiles and authentication.
        ///     </para>
        /// </summary>
        IIdentityManager Identity { get; }

        /// <summary>
        /// Access to the manager initialization state.
        /// </summary>
        ServiceManagerState State { get; }

        /// <summary>
        ///     <para>
        ///         Resources manager for getting and setting application resources like callbacks/messages
        ///         to be returned to the client application.
        ///     </para>
        /// </summary>
        IResourceManager Resources { get; }

        /// <summary>
        /// Schedules an action to be called once the manager initializes.
        /// </summary>
        /// <param name="initializedAction">The callback to execute.</param>
        void OnInitialized(Action<IServiceManager> initializedAction);

        /// <summary>
        ///     <para>
        ///         Initializes the game service manager using its client settings and creates the
        ///         <see cref="Identity"/> so that it is initialized properly using these settings.
        ///     </para>
        /// </summary>
        /// <param name="throwOnFailure">
        ///     <para>
        ///         If throw on failure's set to <c>true</c> then an exception is thrown on failure.
        ///     </para>
        ///     <para>
        ///         If <c>false</c> then <c>false</c> will be returned on failure.
        ///     </para>
        /// </param>
        bool TryInitialize(bool throwOnFailure);
    }
}
