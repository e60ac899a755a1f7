/*
 * Tests the model types. ToString writes JSON that leaves null members out. Profile reads and
 * writes camelCase keys, nested objects included. GameServiceException builds its message and
 * status from type and code. Singletons throws until a service manager is set, and builds the
 * state folder and the token file path from the LocalAppData variable.
 */
using System;
using System.Net;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Nvidia.GameServices.Configuration;
using Nvidia.GameServices.Validation;
using Xunit;

namespace Nvidia.GameServices.Tests
{
    public class ModelTests
    {
        [Fact]
        public void ToStringLeavesNullMembersOut()
        {
            // IdentityService is null here, so it is left out entirely, not written as null.
            Assert.DoesNotContain("IdentityService", new ServiceManagerSettings { Version = 2 }.ToString());
            Assert.Contains("\"Version\": 2", new ServiceManagerSettings { Version = 2 }.ToString());

            var rules = new ValidationRules { AuthenticationData = new AuthenticationDataRules() }.ToString();
            Assert.Contains("AuthenticationData", rules);
            Assert.DoesNotContain("RegistrationData", rules);
        }

        [Fact]
        public void ProfileRoundTripsItsCamelCaseKeys()
        {
            // primaryEmailVerified is given as null and must stay null after reading, not turn
            // into false.
            const string json = @"{""contactInfo"":{""userId"":11,""city"":""Austin"",""isEmailVerified"":true},
                ""core"":{""displayName"":""jo"",""primaryEmailVerified"":null},""nvidiaInfo"":{""userId"":12,""deviceIds"":[""d""]},""userId"":13}";

            var profile = JsonConvert.DeserializeObject<Profile>(json);
            Assert.Equal("Austin", profile.ContactInfo.City);
            Assert.True(profile.ContactInfo.IsEmailVerified);
            Assert.Equal("jo", profile.Core.DisplayName);
            Assert.Null(profile.Core.PrimaryEmailVerified);
            Assert.Equal(13, profile.UserId);

            // Writing the profile back uses the same camelCase keys, and each nested object keeps
            // its own userId.
            var written = JObject.Parse(JsonConvert.SerializeObject(profile));
            Assert.Equal(11, (long)written["contactInfo"]["userId"]);
            Assert.Equal(12, (long)written["nvidiaInfo"]["userId"]);
            Assert.Equal("d", (string)written["nvidiaInfo"]["deviceIds"][0]);
        }

        [Fact]
        public void GameServiceExceptionBuildsItsMessageAndStatus()
        {
            var defined = new GameServiceException(GameServiceException.Type.Network, 404, "x");
            // The message starts with " - ", then gives the type and the status, each by name with
            // its number, then the message, then an empty extended error.
            Assert.Equal(" - Network [23], HttpStatusCode: NotFound [404], Message: x, Extended Error: ", defined.Message);
            Assert.Equal(HttpStatusCode.NotFound, defined.StatusCode);

            var undefined = new GameServiceException("y");
            Assert.Equal(GameServiceException.Type.Unspecified, undefined.ExceptionType);
            // With no type given, the exception is Unspecified (65535). Status 0 has no name, so
            // it prints as "0 [0]".
            Assert.Equal(" - Unspecified [65535], HttpStatusCode: 0 [0], Message: y, Extended Error: ", undefined.Message);
            Assert.Equal(0, (int)undefined.StatusCode);
        }

        [Fact]
        public void SingletonsThrowUntilSetAndExpandTheStateFolder()
        {
            Assert.Throws<InvalidOperationException>(() => Singletons.Container);
            Assert.Throws<InvalidOperationException>(() => Singletons.ServiceManager);

            Singletons.ServiceManager = new Null.ServiceManager();
            try
            {
                Assert.True(Singletons.HasServiceManager);
                Assert.IsType<Null.ServiceManager>(Singletons.ServiceManager);
            }
            finally
            {
                // Resetting to null lets later tests see the service manager as unset again.
                Singletons.ServiceManager = null;
            }

            var localAppData = Environment.GetEnvironmentVariable("LocalAppData");
            // The code joins the folder to the variable's value with backslashes, whatever the
            // platform, so the expected value mixes "/" and "\".
            Environment.SetEnvironmentVariable("LocalAppData", "/tmp/local");
            try
            {
                Assert.Equal(@"/tmp/local\NVIDIA\BRINONO", Singletons.ExpandedJarvisStateFolderPath);
                Assert.Equal(System.IO.Path.Combine(@"/tmp/local\NVIDIA\BRINONO", "persistedTokens.bin"), Singletons.FullPersistedTokensFilePath);
            }
            finally
            {
                // Restores the variable, even when it was absent before.
                Environment.SetEnvironmentVariable("LocalAppData", localAppData);
            }
        }
    }
}
