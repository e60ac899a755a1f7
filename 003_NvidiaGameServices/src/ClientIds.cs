namespace Nvidia.GameServices
{
    /// <summary>
    ///     Predefined ClientId values.
    /// </summary>
    public static class ClientIds
    {
        /// <summary>
        ///     Client Id for NVIDIA GeForce Experience.
        /// </summary>
        public const long GeForceExperienceClientId = 94211403124047873;

        /// <summary>
        ///     Client Id for NVIDIA Account Website.
        /// </summary>
        public const long AccountWebsiteClientId = 94211547528691713;
    }
}
