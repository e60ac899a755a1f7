/*
 * Calls the YouTube Data API channels function through the Google API endpoint. The request is
 * serialized as query parameters and sent with a bearer token header. GetChannelList returns the
 * raw response task; GetChannelInformation and DoesChannelExist block on it and parse the JSON
 * into a channel list response.
 */
using System;
using Touchstone.ExternalAuthentication.HttpProvider;
using Touchstone.Infrastructure.Net.Attributes;
using Touchstone.Infrastructure.Net.HttpServiceProvider;
using Touchstone.Infrastructure.Net.Requester;
using System.Reflection;
using System.Threading.Tasks;
using System.Collections.Specialized;
using System.Net;
using Newtonsoft.Json;

namespace Touchstone.ExternalAuthentication.YouTube
{
    // ReSharper disable UnusedAutoPropertyAccessor.Local
    internal class YoutubeChannelService : WebServiceRequesterBase, IYoutubeChannelService
    {
        public YoutubeChannelService() : base(new GoogleApiEndPoint(), null)
        {
        }
 
        protected override string RequestUrl { get { return "youtube/v3"; } }
 
        [RequestFunction(ProviderType =typeof(HttpProviderWithQueryGet), Function = "channels")]
        public Task<Touchstone.Infrastructure.Net.Response.IWebServiceResponse> GetChannelList(ChannelList.Request request)
        {
            // Reads this method's RequestFunction attribute by reflection, so the attribute
            // chooses the GET provider and the function name; moving the body to another method
            // changes which attribute is read.
            var attrib = ResolveFunctionAttribute(MethodBase.GetCurrentMethod());
            var provider = ResolveServiceProvider(attrib.ProviderType, attrib.Scheme);
            var serializer = new OAuthQueryParameterSerializer();
            var data = serializer.Serialize(request, typeof(ChannelList.Request));
            var url = BuildFullRequestUrl(attrib.Function);

            // request.Token must be set; its access token is sent in the Authorization header
            // after "Bearer ".
            var headers = new NameValueCollection
                {
                    { HttpRequestHeader.Authorization.ToString(), "Bearer " + request.Token.AccessToken }
                };
            
            return provider.RequestAsync(url, data, headers);
        }
 
        /// <summary>
        /// Blocks on the request and returns null when the response has no raw body. Because of
        /// OnlyOnRanToCompletion, a failed request cancels the continuation, and Result then throws
        /// an AggregateException holding a TaskCanceledException.
        /// </summary>
        public YoutubeSessionInformation GetChannelInformation(ChannelList.Request request)
        {
            var youtubeSession = new YoutubeSessionInformation();
            // The connection time is taken before the request is sent.
            youtubeSession.SessionConnectionTime = DateTime.UtcNow;
            return GetChannelList(request).ContinueWith(y =>
            {
                if (y.Result.RawResponse == null)
                {
                    return null;
                }
                
                var response = JsonConvert.DeserializeObject<ChannelListResponse>(y.Result.RawResponse);

                // Takes the first channel only; an account without a channel gets no profile.
                if (response.ChannelProfileItems != null && response.ChannelProfileItems.Count > 0)
                {
                    youtubeSession.ProfileInformation = response.ChannelProfileItems[0];
                }
                return youtubeSession;
            }, TaskContinuationOptions.OnlyOnRanToCompletion).Result;
        }
 
        /// <summary>
        /// Starts as true, so a null raw body reports that the channel exists. Otherwise true needs
        /// a first item with a snippet whose title is not the empty string; a null title also
        /// counts as existing.
        /// </summary>
        public bool DoesChannelExist(ChannelList.Request request)
        {
            var doesChannelExist = true;
            return GetChannelList(request).ContinueWith(y =>
            {
                try
                {
                    if (y.Result.RawResponse != null)
                    {
                        var response = JsonConvert.DeserializeObject<ChannelListResponse>(y.Result.RawResponse);
                        doesChannelExist = response.ChannelProfileItems != null && response.ChannelProfileItems.Count > 0 && response.ChannelProfileItems[0].Snippet != null && response.ChannelProfileItems[0].Snippet.Title != string.Empty;
                    }
                }
                catch (Exception)
                {
                    throw;
                }
                return doesChannelExist;
            }, TaskContinuationOptions.OnlyOnRanToCompletion).Result;
        }
    }
}
