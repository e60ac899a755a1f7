namespace NVIDIA.UpdateService.Backend
{
    /// <summary>
    ///     Frequency for check updates
    ///     Should avoid using other string when access internal configuration
    /// </summary>
    public enum CheckFrequency
    {
        /// <summary>
        ///     Check hourly
        /// </summary>
        CHECK_HOURLY,

        /// <summary>
        ///     Check daily
        /// </summary>
        CHECK_DAILY,

        /// <summary>
        ///     Check weekly
        /// </summary>
        CHECK_WEEKLY,

        /// <summary>
        ///     Check monthly
        /// </summary>
        CHECK_MONTHLY,

        /// <summary>
        ///     Check at login
        /// </summary>
        CHECK_AT_LOGIN,

        /// <summary>
        ///     Frequency option max value
        /// </summary>
        CHECK_MAXVALUE
    }
}
