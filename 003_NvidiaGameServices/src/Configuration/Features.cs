namespace Nvidia.GameServices.Configuration
{
    /// <summary>
    ///     <para>
    ///         Specifies service devices to expose to the client.
    ///     </para>
    /// </summary>
    public enum Features
    {
        /// <summary>
        ///     <para>
        ///         Client version number is used to determine what service entities the user eligible to access.
        ///     </para>
        /// </summary>
        Default = 1,

        /// <summary>
        /// Same as <see cref="Full"/>.
        /// </summary>
        Events = 3,

        /// <summary>
        ///     <para>
        ///         All service entities available to the client.
        ///     </para>
        /// </summary>
        Full = 3,
    }
}
