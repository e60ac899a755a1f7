/*
 * Defines the exception used by the game services layer, pairing a numeric error kind with an HTTP
 * status code. Every constructor funnels into the five-argument one. That constructor builds a
 * single message string from the kind, status, message and extended error, and stores the kind and
 * status for callers to read back.
 */
using System;
using System.Net;

namespace Nvidia.GameServices
{
    public class GameServiceException : Exception
    {
        public enum Type : ushort
        {
            /// <summary>
            /// These two sit at the top of the ushort range, well apart from the contiguous codes
            /// that start at 0 below.
            /// </summary>
            Unspecified = ushort.MaxValue,
            UnhandledNativeException = ushort.MaxValue - 1,
            // For native layer treats (those become C types):
            AlreadyCreated = 0,
            ClientIdIsInvalid = 1,
            FeaturesBitPatternIsInvalid = 2,
            JavavmPointerIsNull = 3,
            AllocateMemoryPointerIsNull = 4,
            FreeMemoryPointerIsNull = 5,
            CannotCalculateDeviceid = 6,
            CannotDetermineDeviceDescription = 7,
            ClientSettingsIsNotCreated = 8,
            DataValidatorIsNotCreated = 9,
            NetworkServiceIsNotCreated = 10,
            IdentityServiceIsNotCreated = 11,
            ClockIsNotCreated = 12,
            EventsServiceIsNotCreated = 13,
            EventsResourcesServiceIsNotCreated = 14,
            SocialGraphManagerIsNotCreated = 15,
            EventsServiceIsNotInitilized = 16,
            TooManyKeys = 17,
            ScopeTypeIdDoesNotMatch = 18,
            ScopeIsNotBegined = 19,
            ExportFileIsNotOpened = 20,
            InvalidResourceId = 21,
            BadResponse = 22,
            Network = 23,
            Identity = 24,
            Authorization = 25,
            Validation = 26,
            Events = 27,
            ParameterIsInvalid = 28,
            ParameterIsNull = 29,
            FilepathIsInvalid = 30,
            UriIsInvalid = 31,
            Unexpected = 32,
            File = 33,
            Canceled = 34,
            Firewall = 35,
            // JVM Specific
            JniCannotAttachCurrentThread = 36,
            JniCannotCreateJstring = 37,
            JniCannotFindAndroidNetUriClass = 38,
            JniCannotFindParseMethod = 39,
            JniCannotCreateUriObject = 40,
            JniCannotFindAndroidContentIntent = 41,
            JniCannotGetActionViewFieldid = 42,
            JniCannotGetActionViewField = 43,
            JniCannotGetIntentNewMethodid = 44,
            JniCannotFindAndroidAppActivityClass = 45,
            JniCannotGetStartactivityMethodid = 46,
        }

        public GameServiceException(string message) : this(Type.Unspecified, 0, message)
        { }

        /// <summary>
        /// The message part of the text comes out empty here, since message is passed as null.
        /// </summary>
        public GameServiceException(Type type, int statusCode) : this(type, statusCode, null)
        { }

        public GameServiceException(Type type, string message) : this(type, 0, message)
        { }

        public GameServiceException(string message, Exception innerException) : this(Type.Unspecified, 0, message, null, innerException)
        { }

        public GameServiceException(Type type, int statusCode, string message)
            : this(type, statusCode, message, null, null)
        { }

        /// <summary>
        /// Example: new GameServiceException("boom") yields " - Unspecified [65535],
        /// HttpStatusCode: 0 [0], Message: boom, Extended Error: ", because no HttpStatusCode
        /// member has the value 0 and a null extended error formats as empty. For Network with
        /// status 404 the status part reads NotFound [404].
        /// </summary>
        public GameServiceException(Type type, int statusCode, string message, string extendedError, Exception innerException)
            : base(string.Format(" - {0} [{1}], HttpStatusCode: {2} [{3}], Message: {4}, Extended Error: {5}", type.ToString(), (ushort)type, ((HttpStatusCode)statusCode).ToString(), statusCode, message, extendedError), innerException)
        {
            // extendedError is used only in the message text and is not kept as a property.
            ExceptionType = type;
            StatusCodeId = statusCode;
        }

        public Type ExceptionType { get; set; }

        /// <summary>
        /// Derived on each read from StatusCodeId, so setting StatusCodeId changes this too; codes
        /// without a named member, such as 0, still cast.
        /// </summary>
        public HttpStatusCode StatusCode
        {
            get { return (HttpStatusCode)StatusCodeId; }
        }

        public int StatusCodeId { get; set; }
    }
}
