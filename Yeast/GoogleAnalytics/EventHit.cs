namespace Yeast.GoogleAnalytics
{
    public class EventHit : Hit
    {
        public string Action { get; set; }

        /// <summary>
        /// Reports the hit for this client id instead of the client's own.
        /// </summary>
        public string ClientIdOverride { get; set; }
    }
}
