namespace Touchstone.Infrastructure.Net.EndPoint
{
    /// <summary>
    /// The scheme a request is sent with; Default leaves it to the requester.
    /// </summary>
    public enum EndpointScheme
    {
        Default,
        Http,
        Https
    }
}
