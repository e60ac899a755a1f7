namespace NVIDIA.UpdateService.Backend
{
    /// <summary>
    /// Native API return code Temporarily use for compatible, will be deprecated once we fully upgrade JaldeVio to 1.X
    /// </summary>
    internal enum ReturnCode : int
    {
        /// <summary>
        /// OK
        /// </summary>
        RETURN_CODE_OK = 0,

        /// <summary>
        /// Error
        /// </summary>
        RETURN_CODE_ERR,

        /// <summary>
        /// Not initialized
        /// </summary>
        RETURN_CODE_NOTINIT,

        /// <summary>
        /// Out of memory
        /// </summary>
        RETURN_CODE_OUTOFMEM,

        /// <summary>
        /// RPC error
        /// </summary>
        RETURN_CODE_RPC_ERROR,

        /// <summary>
        /// Daemon busy
        /// </summary>
        RETURN_CODE_DAEMON_BUSY,

        /// <summary>
        /// OA error
        /// </summary>
        RETURN_CODE_OA_ERROR,

        /// <summary>
        /// Invalid argument
        /// </summary>
        RETURN_CODE_INVALID_ARGUMENT,

        /// <summary>
        /// Init version
        /// </summary>
        RETURN_CODE_INIT_VERSION,

        /// <summary>
        /// Connection
        /// </summary>
        RETURN_CODE_CONNECTION,

        /// <summary>
        /// Not Running
        /// </summary>
        RETURN_CODE_NOT_RUNNING
    }
}
