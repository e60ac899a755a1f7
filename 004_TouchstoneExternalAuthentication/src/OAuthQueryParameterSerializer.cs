/*
 * Turns an object's QueryParameterProperty-tagged properties into a URL query string. Callers go
 * through Serialize(object, Type), which checks the exact runtime type and stores it in TargetType
 * before the one-argument overload converts and reflects over the object. TargetType stays set on
 * the instance for later calls.
 */
using System;
using System.Collections.Generic;
using System.Text;

using Touchstone.Infrastructure.Net.Parameters;

using Yeast.Extensions;
using Yeast.Reflection;

namespace Touchstone.ExternalAuthentication
{
    internal class OAuthQueryParameterSerializer : IQueryParameterSerializer
    {
        public Type TargetType { get; private set; }

        /// <summary>
        /// Joins "name=value&amp;" for each attributed, non-null property, then drops the last
        /// '&amp;'. Values are URL encoded.
        /// </summary>
        public string Serialize(object parameter)
        {
            StringBuilder contentUrl = new StringBuilder();
            // TargetType must already be set, since Convert.ChangeType throws
            // ArgumentNullException for a null type.
            var converted = Convert.ChangeType(parameter, TargetType);
            var reflector = Reflector.Get(converted);
            foreach (var p in reflector.Properties)
            {
                var attribute = p.GetAttribute<QueryParameterPropertyAttribute>();
                if (attribute != null && p.GetValue(converted) != null && attribute.RequestPropertyName.IsNotNullOrWhiteSpace())
                {
                    contentUrl.AppendFormat("{0}={1}&",attribute.RequestPropertyName,Uri.EscapeDataString(p.GetValue(converted).ToString()));
                }
            }

            // If no property was appended the builder is empty and Remove throws
            // ArgumentOutOfRangeException, so at least one tagged property must be non-null.
            contentUrl.Remove(contentUrl.Length - 1, 1);
            return contentUrl.ToString();
        }

        public string Serialize(object parameter, Type targetType)
        {
            // Only an exact type match passes; a subclass of targetType is rejected with a plain
            // Exception.
            if (parameter.GetType() == targetType)
            {
                TargetType = targetType;
            }
            else
            {
                throw new Exception();
            }

            return Serialize(parameter);
        }
    }

    [AttributeUsage(AttributeTargets.Property)]
    internal class QueryParameterPropertyAttribute : Attribute
    {
        /// <summary>
        /// A null or whitespace name makes the serializer skip the tagged property.
        /// </summary>
        public QueryParameterPropertyAttribute(string requestPropertyName)
        {
            RequestPropertyName = requestPropertyName;
        }

        public string RequestPropertyName { get; set; }
    }
}
