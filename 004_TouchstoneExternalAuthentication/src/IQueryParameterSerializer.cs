/*
 * Extends the request parameter serializer with a target type and a method that turns a parameter
 * object into a string.
 */
using System;
using Touchstone.Infrastructure.Net.Parameters;

namespace Touchstone.ExternalAuthentication
{
    public interface IQueryParameterSerializer : IRequestParameterSerializer
    {
        Type TargetType { get; }
        string Serialize(object parameter, Type targetType);
    }
}
