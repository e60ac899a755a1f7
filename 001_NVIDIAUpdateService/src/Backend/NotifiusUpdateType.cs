namespace NVIDIA.UpdateService.Backend
{
    /// <summary>
    ///     Notifius update type
    /// </summary>
    public enum NotifiusUpdateType
    {
        /// <summary>
        ///     Display driver update
        /// </summary>
        UPDATE_GRAPHICS,

        /// <summary>
        ///     Obsolete bypass type, updates that do not require a reboot
        /// </summary>
        UPDATE_OBSOLETE,

        /// <summary>
        ///     Optimus update, such as Battery Boost
        /// </summary>
        UPDATE_OPTIMUS,

        /// <summary>
        ///     Driver Recommend Setting
        /// </summary>
        UPDATE_DRS,

        /// <summary>
        ///     Self Update
        /// </summary>
        UPDATE_SELF,

        /// <summary>
        ///     VOA Ops
        /// </summary>
        UPDATE_OPS,

        /// <summary>
        ///     Obsolete bypass type 2
        /// </summary>
        UPDATE_OBSOLETE_2,

        /// <summary>
        ///     Notifius Update maximum value
        /// </summary>
        UPDATE_MAXVALUE
    }
}
