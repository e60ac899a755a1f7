using System;
using Touchstone.Infrastructure.Net.EndPoint;

namespace Touchstone.Infrastructure.Net.Attributes
{
    /// <summary>
    /// Names the function a requester method calls and the provider type that sends it. A function
    /// with no scheme of its own uses the requester's.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class RequestFunctionAttribute : Attribute
    {
        public Type ProviderType { get; set; }

        public string Function { get; set; }

        public EndpointScheme Scheme { get; set; }
    }
}
