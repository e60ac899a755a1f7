/*
 * Builds the sibling types of this namespace, and every Create method returns a new instance on
 * each call, with no caching or shared state between them.
 */
using System;
using Nvidia.GameServices.Configuration;
using Yeast.GoogleAnalytics;

namespace Nvidia.GameServices.Null
{
    public class GameServiceEntityFactory : IGameServiceEntityFactory
    {
        #region IGameServiceEntityFactory Implementation
        /// <summary>
        /// Every argument is ignored, because the returned ServiceManager takes none of them.
        /// </summary>
        public IServiceManager CreateServiceManager(long clientId, Features features, LogLevel logLevel, string baseOverrideUri, string clientSettingsFileName, bool escapeClientSettingsPath, IAnalyticsClient analyticsClient)
        {
            return new ServiceManager();
        }

        public IRegistrationData CreateRegistrationData()
        {
            return new RegistrationData();
        }

        public IThirdPartyRegistrationData CreateThirdPartyRegistrationData()
        {
            return new ThirdPartyRegistrationData();
        }

        public IAuthenticationData CreateAuthenticationData()
        {
            return new AuthenticationData();
        }
        #endregion

        #region IDisposable Implementation
        /// <summary>
        /// Holds nothing to release, so this does nothing and can be called any number of times.
        /// </summary>
        public void Dispose()
        {
        }
        #endregion
    }
}
