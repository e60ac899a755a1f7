namespace Yeast.GoogleAnalytics
{
    /// <summary>
    /// The outcome of sending a hit.
    /// </summary>
    public class HitResult
    {
    }
}
