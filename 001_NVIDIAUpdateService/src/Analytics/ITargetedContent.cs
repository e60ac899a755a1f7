namespace NVIDIA.UpdateService.Analytics
{
    /// <summary>
    /// This interface represents targeted content collector that collect statistics of targeted content items.
    /// </summary>
    public interface ITargetedContent
    {
        /// <summary>
        /// Collect information that installation has been initiated. 
        /// </summary>
        /// <param name="url">Url string</param>
        /// <param name="isSelfUpdate">Self Update flag, true if it's for Self Update, false if it's not for Self Update</param>
        void CollectInitiatedInstallation(string url, bool isSelfUpdate = false);

        /// <summary>
        /// Collect information that installation has been successful
        /// </summary>
        /// <param name="url">Url string</param>
        /// <param name="isSelfUpdate">Self Update flag, true if it's for Self Update, false if it's not for Self Update</param>
        void CollectSuccessfulInstallation(string url, bool isSelfUpdate = false);

        /// <summary>
        /// Collect information that installation of a driver package has been cancelled by the user.
        /// </summary>
        /// <param name="url">Url string</param>
        void CollectCancelledDriverInstallation(string url);

        /// <summary>
        /// Collect information that the user clicked a content element
        /// </summary>
        /// <param name="contentType">content item type</param>
        /// <param name="elementName">element name</param>
        void CollectElementClick(ContentType contentType, string elementName = null);

        /// <summary>
        /// Collecting information that the content element has been presented for some period of time.
        /// </summary>
        /// <param name="contentType">content item type</param>
        /// <param name="seconds">seconds</param>
        /// <param name="url">url string</param>
        void CollectElementsPresentationInformation(ContentType contentType, int seconds, string url = null);

        /// <summary>
        /// forwards targeted content click and presentation information to Analytics Service 
        /// </summary>
        /// <param name="clickInfo">click statistics of targeted contents</param>
        /// <param name="presentationInfo">presentation statistics of targeted contents</param>
        void SendCollectedInformation(TargetedContentClickInfo clickInfo, TargetedContentPresentationInfo presentationInfo);
    }
}
