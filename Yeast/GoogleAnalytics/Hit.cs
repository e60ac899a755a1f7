namespace Yeast.GoogleAnalytics
{
    /// <summary>
    /// One measurement sent to analytics.
    /// </summary>
    public abstract class Hit
    {
        public string Category { get; set; }

        public string Label { get; set; }
    }
}
