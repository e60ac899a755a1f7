namespace Nvidia.GameServices
{
    /// <summary>
    ///     <para>
    ///         Resource manager for setting/getting application resources like callbacks/messages
    ///         to be returned to the client application.
    ///     </para>
    /// </summary>
    public interface IResourceManager
    {
        /// <summary>
        /// Returns the text for a predefined resource, such as an OAuth listener page.
        /// </summary>
        string GetText(ApplicationResource resource);

        /// <summary>
        /// The callback takes a resource and its text and returns the text to show.
        /// </summary>
        void SetTextCallback(System.Func<ApplicationResource, string, string> callback);
    }
}
