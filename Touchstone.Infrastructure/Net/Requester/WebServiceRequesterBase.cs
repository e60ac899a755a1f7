using System;
using System.Reflection;
using Touchstone.Infrastructure.Net.Attributes;
using Touchstone.Infrastructure.Net.EndPoint;
using Touchstone.Infrastructure.Net.HttpServiceProvider;
using Touchstone.Infrastructure.Net.Parameters;

namespace Touchstone.Infrastructure.Net.Requester
{
    /// <summary>
    /// Base of the web service requesters: each request method names its function and provider
    /// with a RequestFunction attribute. Requests go over http unless the function says otherwise.
    /// </summary>
    public abstract class WebServiceRequesterBase
    {
        private readonly IWebServiceEndPoint _endPoint;

        /// <summary>
        /// The serializer is for requesters that hand their parameters to the base; those here
        /// serialize their own.
        /// </summary>
        protected WebServiceRequesterBase(IWebServiceEndPoint endPoint, IRequestParameterSerializer serializer)
        {
            _endPoint = endPoint;
        }

        /// <summary>
        /// The path under the endpoint that every function of this requester starts with.
        /// </summary>
        protected abstract string RequestUrl { get; }

        protected RequestFunctionAttribute ResolveFunctionAttribute(MethodBase method)
        {
            return (RequestFunctionAttribute)Attribute.GetCustomAttribute(method, typeof(RequestFunctionAttribute));
        }

        protected IHttpServiceProvider ResolveServiceProvider(Type providerType, EndpointScheme scheme)
        {
            var provider = (IHttpServiceProvider)Activator.CreateInstance(providerType);
            provider.EndPoint = _endPoint;
            provider.Scheme = scheme == EndpointScheme.Default ? EndpointScheme.Http : scheme;
            return provider;
        }

        protected string BuildFullRequestUrl(string function)
        {
            return RequestUrl.TrimEnd('/') + "/" + function;
        }
    }
}
