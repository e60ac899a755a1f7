/*
 * A process-wide holder for a MEF CompositionContainer and an IServiceManager, plus the path of
 * the persisted-tokens file. Both singletons are assigned through setters, and their getters throw
 * InvalidOperationException while the value is unset. Callers must therefore assign a value first,
 * or test HasContainer or HasServiceManager before reading.
 */
using System;
using System.ComponentModel.Composition.Hosting;
using System.IO;

namespace Nvidia.GameServices
{
    public static class Singletons
    {
        public const string GenericJarvisStateFolderPath = @"%LocalAppData%\NVIDIA\BRINONO";
        public const string PersistedTokensFileName = "persistedTokens.bin";

        #region Common Per-Process Singletons
        public static CompositionContainer _container;
        public static CompositionContainer Container
        {
            get
            {
                if ( !HasContainer )
                {
                    throw new InvalidOperationException( "Cannot get the container because it is null." );
                }

                return _container;
            }
            // Accepts null, which makes HasContainer false again and causes the getter to throw.
            set { _container = value; }
        }

        public static bool HasContainer
        {
            get { return _container != null; }
        }

        public static IServiceManager _serviceManager;
        public static IServiceManager ServiceManager
        {
            get 
            {
                if ( !HasServiceManager )
                {
                    throw new InvalidOperationException( "Cannot get the service manager because it is null." );
                }

                return _serviceManager;
            }
            set { _serviceManager = value; }
        }

        public static bool HasServiceManager
        {
            get { return _serviceManager != null; }
        }

        /// <summary>
        /// Expanded on every read, so it follows the current value of the environment variable
        /// named in the constant, and an undefined variable is left unexpanded in the result.
        /// </summary>
        public static string ExpandedJarvisStateFolderPath
        {
            get
            {
                return Environment.ExpandEnvironmentVariables( GenericJarvisStateFolderPath );
            }
        }

        public static string FullPersistedTokensFilePath
        {
            get
            {
                // Joins the expanded folder and the file name, but the file itself is neither
                // checked nor created here.
                return Path.Combine( ExpandedJarvisStateFolderPath, PersistedTokensFileName );
            }
        }
        #endregion
    }
}
