namespace Touchstone.Infrastructure.Net.EndPoint
{
    /// <summary>
    /// The host a web service is reached at.
    /// </summary>
    public interface IWebServiceEndPoint
    {
        string HostUrl { get; }
    }
}
