/*
 * Describes the query for listing YouTube channels; Token has no query attribute, so it never
 * enters the serialized query.
 */
using Touchstone.ExternalAuthentication.OAuth;

namespace Touchstone.ExternalAuthentication.YouTube
{
    public class ChannelList
    {
        public class Request
        {
            [QueryParameterProperty("part")]
            public string Part { get; set; }

            [QueryParameterProperty("mine")]
            public string Mine { get; set; }

            public TokenResponse Token { get; set; }
        }
    }
}
