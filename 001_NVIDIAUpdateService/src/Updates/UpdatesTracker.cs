using System;
using System.Reflection;
using log4net;
using NVIDIA.UpdateService.Backend;

namespace NVIDIA.UpdateService.Updates
{
    /// <summary>
    ///     Track available updates
    /// </summary>
    public partial class UpdatesTracker : IUpdatesTracker
    {
        private static readonly ILog Logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private readonly NativeMethodAccessor _methods;

        private readonly IUpdatesChecker _updatesChecker;

        /// <summary>
        ///     Initializes a new instance of the <see cref="UpdatesTracker" /> class.
        /// </summary>
        /// <param name="methods">native methods stub</param>
        /// <param name="checker">updates checker</param>
        public UpdatesTracker(NativeMethodAccessor methods, IUpdatesChecker checker)
        {
            if (methods == null)
            {
                throw new ArgumentNullException();
            }

            if (checker == null)
            {
                throw new ArgumentNullException();
            }

            _methods = methods;
            _updatesChecker = checker;
        }
    }
}
