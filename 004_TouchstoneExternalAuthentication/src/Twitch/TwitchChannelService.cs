using System;
using System.Collections.Specialized;
using System.Net;
using System.Reflection;
using System.Threading.Tasks;
using Touchstone.Infrastructure.Net.Attributes;
using Touchstone.Infrastructure.Net.Requester;
using Touchstone.Infrastructure.Net.Response;
using Newtonsoft.Json;

namespace Touchstone.ExternalAuthentication.Twitch
{
    /// <summary>
    /// Calls the kraken API through the Twitch GET provider, with each function named by a
    /// RequestFunction attribute.
    /// </summary>
    internal class TwitchChannelService : WebServiceRequesterBase, ITwitchChannelService
    {        

        #region Ctor

        public TwitchChannelService() : base(new TwitchApiEndPoint(), null) { }

        #endregion

        #region Properties
        #region Implementation of WebServiceRequesterBase
        /// <summary>
        /// Request URL
        /// </summary>
        protected override string RequestUrl { get { return "kraken"; } }
        #endregion
        #endregion

        #region Methods
        
        /// <summary>
        /// Gets the user account
        /// </summary>
        /// <returns></returns>
        [RequestFunction(ProviderType = typeof(TwitchHttpProviderWithQueryGet), Function = "user")]
        public Task<IWebServiceResponse> GetUser(TwitchUserInfo.Request request)
        {
            // The attribute is resolved from the executing method, so renaming the method or
            // moving the attribute breaks the lookup.
            var requestFunction = ResolveFunctionAttribute(MethodBase.GetCurrentMethod());
            var httpProvider = ResolveServiceProvider(requestFunction.ProviderType, requestFunction.Scheme);            

            var requestUrl = BuildFullRequestUrl(requestFunction.Function); // as the request function isnt specified to https scheme it will use the http specified in the WebServiceRequestBase constructor
            
            var header = new NameValueCollection();
            // The token is sent with the "OAuth" prefix, not "Bearer". A null token throws here
            // before any request is made.
            header.Add(HttpRequestHeader.Authorization.ToString(), "OAuth " + request.Token.AccessToken);            

            return httpProvider.RequestAsync(requestUrl, string.Empty, header);
        }

        /// <summary>
        /// Blocks until the user request completes. The result is null on an empty body. When the
        /// request faults, the continuation is cancelled, so reading Result throws.
        /// </summary>
        public TwitchSessionInformation GetUserInformation(TwitchUserInfo.Request request)
        {
            var twitchSession = new TwitchSessionInformation();
            // The connection time is stamped before the request is sent.
            twitchSession.SessionConnectionTime = DateTime.UtcNow;

            // kickoff the task by getting the user
            var resultingTask = GetUser(request).ContinueWith(y =>
            {
                if (y.Result.RawResponse != null)
                {
                    // let's deserialize the user information that comes with the users token
                    var profileResult = JsonConvert.DeserializeObject<TwitchUserResponse>(y.Result.RawResponse);

                    twitchSession.ProfileInformation = new TwitchUserProfile();
                    twitchSession.ProfileInformation.DisplayName = profileResult.DisplayName;
                    twitchSession.ProfileInformation.Logo = profileResult.Logo;

                    return twitchSession;
                }
                return null;
            }, TaskContinuationOptions.OnlyOnRanToCompletion);

            return resultingTask.Result;         
        }

        /// <summary>
        /// Returns true when the body is empty. It returns false only when the profile has no
        /// display name.
        /// </summary>
        public bool DoesChannelExist(TwitchUserInfo.Request request)
        {
            bool existingChannel = true;

            // kickoff the task by getting the user
            var resultingTask = GetUser(request).ContinueWith(y =>
            {
                try
                {
                    if (y.Result.RawResponse != null)
                    {
                        // let's deserialize the user information that comes with the users token
                        var profileResult = JsonConvert.DeserializeObject<TwitchUserResponse>(y.Result.RawResponse);
                        existingChannel = profileResult.DisplayName != null;
                    }
                }
                catch (Exception)
                {
                    throw;
                }
                return existingChannel;
            }, TaskContinuationOptions.OnlyOnRanToCompletion);

            return resultingTask.Result;
        }

        /// <summary>
        /// Gets the ingest servers
        /// </summary>
        /// <returns></returns>
        [RequestFunction(ProviderType = typeof(TwitchHttpProviderWithQueryGet), Function = "ingests")]
        public Task<IWebServiceResponse> GetIngests(TwitchUserInfo.Request request)
        {
            // Same resolution and authorization as GetUser, but against the "ingests" function.
            var requestFunction = ResolveFunctionAttribute(MethodBase.GetCurrentMethod());
            var httpProvider = ResolveServiceProvider(requestFunction.ProviderType, requestFunction.Scheme);

            var requestUrl = BuildFullRequestUrl(requestFunction.Function); // as the request function isnt specified to https scheme it will use the http specified in the WebServiceRequestBase constructor

            var header = new NameValueCollection();
            header.Add(HttpRequestHeader.Authorization.ToString(), "OAuth " + request.Token.AccessToken);

            return httpProvider.RequestAsync(requestUrl, string.Empty, header);
        }

        /// <summary>
        /// Blocks the calling thread. The result is null on an empty body, and reading the result
        /// throws if the request faults.
        /// </summary>
        public TwitchIngestsList GetIngestServerList(TwitchUserInfo.Request request)
        {
            // kickoff the task by getting the ingest servers
            var resultingTask = GetIngests(request).ContinueWith(y =>
            {
                if (y.Result.RawResponse != null)
                {                    
                    return JsonConvert.DeserializeObject<TwitchIngestsList>(y.Result.RawResponse);
                }
                return null;
            }, TaskContinuationOptions.OnlyOnRanToCompletion);

            return resultingTask.Result;
        }
        #endregion
    }
}
