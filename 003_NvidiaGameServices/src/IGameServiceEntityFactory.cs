using System;
using Nvidia.GameServices.Configuration;
using Yeast.GoogleAnalytics;

namespace Nvidia.GameServices
{
    /// <summary>
    ///     <para>
    ///         Factory for creating service manager, data and other class objects and initializes their interdependencies.
    ///     </para>
    /// </summary>
    public interface IGameServiceEntityFactory : IDisposable
    {
        /// <summary>
        /// <para>
        /// Creates a registration data instance of type <see cref="IRegistrationData"/>.
        /// </para>
        /// </summary>
        /// <returns>
        /// Instance of interface <see cref="IRegistrationData"/>.
        /// </returns>
        IRegistrationData CreateRegistrationData();

        /// <summary>
        /// Each argument feeds the new manager's setup: the client id selects the entry in the
        /// client settings content, and the features and log level take the enum values in
        /// Configuration.
        /// </summary>
        IServiceManager CreateServiceManager(long clientId, Features features, LogLevel logLevel, string baseOverrideUri, string clientSettingsFileName, bool escapeClientSettingsPath, IAnalyticsClient analyticsClient);

        /// <summary>
        /// Returns a blank third-party registration data instance.
        /// </summary>
        IThirdPartyRegistrationData CreateThirdPartyRegistrationData();
        /// <summary>
        /// Returns a blank authentication data instance, filled by the caller before sign-in.
        /// </summary>
        IAuthenticationData CreateAuthenticationData();
    }
}
