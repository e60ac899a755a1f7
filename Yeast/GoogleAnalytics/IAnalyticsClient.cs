using System.Threading.Tasks;

namespace Yeast.GoogleAnalytics
{
    /// <summary>
    /// Sends hits to an analytics service; the library's caller hands one in.
    /// </summary>
    public interface IAnalyticsClient
    {
        Task<HitResult> SendHitAsync(Hit hit);
    }
}
