namespace NVIDIA.UpdateService.Backend
{
    /// <summary>
    /// Daemon status
    /// </summary>
    internal enum DaemonStatus : int
    {
        /// <summary>
        /// The thread executing JALDEVIOAPI is currently idling
        /// There is no outstanding task.
        /// </summary>
        STATUS_IDLE = 0x00,

        /// <summary>
        /// Detecting local driver from NVIDIA driver controller.
        /// JaldeVioApi is trying to detect all the compatible and supported application. 
        /// UI should continue displaying CHECKING UPDATES until it receives STATUS_DETECTING_SHIM_ERROR.
        /// </summary>
        STATUS_DETECTING_SHIM = 0x01,

        /// <summary>
        /// Error occur while detecting local applications from NVIDIA driver controller.
        /// JaldeVioApi failed to detect installed applications. 
        /// UI should continue displaying UPDATE CHECK ERROR for 5 seconds.
        /// </summary>
        STATUS_DETECTING_SHIM_ERROR = 0x02,

        /// <summary>
        /// Canceled while detecting local applications from NVIDIA driver controller.
        /// JaldeVioApi canceled detecting specific driver. 
        /// UI should continue displaying UPDATE CHECK CANCELED for 5 seconds.
        /// </summary>
        STATUS_DETECTING_SHIM_CANCELED = 0x03,

        /// <summary>
        /// Connecting to the update server.
        /// JaldeVioApi is trying to visit the server to checking update.
        /// UI should continue displaying CHECKING UPDATES UPDATES until it receives STATUS_CONNECTING_SERVER_ERROR, or STATUS_SERVER_CONNECTED.
        /// </summary>
        STATUS_CONNECTING_SERVER = 0x04,

        /// <summary>
        /// Error occurred while connecting to the server.
        /// JaldeVioApi failed to visit the server in asynchronized mode.
        /// UI should continue displaying UPDATE CHECK ERROR for 5 seconds.
        /// </summary>
        STATUS_CONNECTING_SERVER_ERROR = 0x05,

        /// <summary>
        /// Checking update canceled when connecting to the server.
        /// JaldeVioApi canceled to visit the server in asynchronized mode. 
        /// UI should continue displaying UPDATE CHECK ERROR for 5 seconds.
        /// </summary>
        STATUS_CONNECTING_SERVER_CANCELED = 0x06,

        /// <summary>
        /// Successfully connected to the server.
        /// JaldeVioApi successfully visit the server in asynchronized mode.
        /// UI should continue displaying CHECKING UPDATES until it receives STATUS_NO_UPDATE_AVAILABLE, or STATUS_UPDATE_AVAILABLE.
        /// </summary>
        STATUS_SERVER_CONNECTED = 0x07,

        /// <summary>
        /// Sugarcane is received from server, and being parsed now.
        /// UI should continue displaying UPDATES UPDATES until it receives STATUS_PARSING_SUGAR_ERROR, or STATUS_PARSED_SUGAR.
        /// </summary>
        STATUS_PARSING_SUGAR = 0x08,

        /// <summary>
        /// Parsing sugarcane canceled. 
        /// </summary>
        STATUS_PARSING_SUGAR_CANCELED = 0x09,

        /// <summary>
        /// Parsing error occurred.
        /// JaldeVioApi failed to parse server content.
        /// UI should continue displaying UPDATE CHECK ERROR for 5 seconds.
        /// </summary>
        STATUS_PARSING_SUGAR_ERROR = 0x0a,

        /// <summary>
        /// Sugar content successfully parsed.
        /// UI should continue displaying CHECKING UPDATES until it receives STATUS_NO_UPDATE_AVAILABLE, or STATUS_UPDATE_AVAILABLE.
        /// </summary>
        STATUS_PARSED_SUGAR = 0x0b,

        /// <summary>
        /// Update available, complete output ready.
        /// UI should display UPDATES AVAILABLE.
        /// </summary>
        STATUS_UPDATE_AVAILABLE = 0x0c,

        /// <summary>
        /// No update is available now
        /// UI should continue displaying NO UPDATES AVAILABLE for 5 seconds.
        /// JaldeVioApi get called by UI, and ready to use. 
        /// </summary>
        STATUS_NO_UPDATE_AVAILABLE = 0x0d,

        /// <summary>
        /// No update its now because all the updates are download completed.
        /// UI should continue displaying NO UPDATES AVAILABLE for 5 seconds.
        /// JaldeVioApi get called by UI, and ready to use. 
        /// </summary>
        STATUS_UPDATE_ALL_DONE = 0x17,

        /// <summary>
        /// Values from here on are outside the documented run; unlisted values after 0x18 follow
        /// implicitly (0x19, 0x1A). The values must match the native daemon.
        /// </summary>
        STATUS_DETECTING_APPLICATIONS = 0x18,
        STATUS_DETECTING_APPLICATIONS_ERROR,
        STATUS_DETECTING_APPLICATIONS_FINISHED,

        /// <summary>
        /// Decimal 100000 and 100001, kept separate from the sequential status codes.
        /// </summary>
        STATUS_NEW_OPS = 0x186A0,
        STATUS_NEW_OPS_APPLIED = 0x186A1
    };
}
