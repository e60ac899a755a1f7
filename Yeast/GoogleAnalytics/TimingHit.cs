/*
 * An analytics hit that records a named timing in milliseconds.
 */
namespace Yeast.GoogleAnalytics
{
    public class TimingHit : Hit
    {
        public string Variable { get; set; }

        public long TimingInMilliseconds { get; set; }
    }
}
