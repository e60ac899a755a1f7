namespace Nvidia.GameServices
{
    /// <summary>
    ///     Predefined ApplicationResource value names. <see cref="IResourceManager.GetText" /> and <see cref="IResourceManager.SetTextCallback" />.
    /// </summary>
    public enum ApplicationResource
    {
        /// <summary>
        ///     The HTML OAuth listener page after successful authentication.
        /// </summary>
        HtmlOauthListenerSuccess = 0,

        /// <summary>
        ///     The HTML OAuth listener page after a bad redirect request.
        /// </summary>
        HtmlOauthListenerInvalidRedirectRequest = 1,
    }
}
