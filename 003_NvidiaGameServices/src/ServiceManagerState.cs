namespace Nvidia.GameServices
{
    /// <summary>
    /// Service state controlling initialization.
    /// </summary>
    public enum ServiceManagerState
    {
        /// <summary>
        /// Not yet initialized but is ready to receive calls for initialization. 
        /// </summary>
        Uninitialized = 1,

        /// <summary>
        /// Currently initializing.
        /// </summary>
        Initializing = 2,

        /// <summary>
        /// Fully initialized and ready for calls.
        /// </summary>
        Initialized = 3,
    }
}
