/*
 * Tests validation rules read from JSON. Each rule's Validate returns the members it found
 * violated, in a fixed order, and an empty list when the value passes. A missing value (null,
 * empty or whitespace) gives only "Optional" when the rule requires it, and nothing when the rule
 * is optional.
 */
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Newtonsoft.Json;
using Nvidia.GameServices.Validation;
using Xunit;

namespace Nvidia.GameServices.Tests
{
    public class ValidationRulesTests
    {
        private const string Json = @"{
  ""AuthenticationData"": { ""email"": { ""pattern"": ""^[^@]+@[^@]+$"", ""maxsize"": 20, ""optional"": false } },
  ""RegistrationData"": {
    ""email"": { ""pattern"": ""^[^@]+@[^@]+$"", ""maxsize"": 20, ""optional"": true },
    ""password"": { ""minsize"": 6, ""maxsize"": 12, ""patternGroups"": { ""required"": 2, ""patterns"": [ ""[a-z]"", ""[A-Z]"", ""[0-9]"" ] } },
    ""thirdPartyId"": { ""optional"": true },
    ""birthdate"": { ""optional"": false },
    ""displayName"": { ""pattern"": ""^[A-Za-z ]+$"", ""minsize"": 3, ""maxsize"": 8, ""optional"": false }
  }
}";

        /// <summary>
        /// Deserialised once and shared by every test, since no test changes the rules.
        /// </summary>
        private static readonly ValidationRules Rules = JsonConvert.DeserializeObject<ValidationRules>(Json);

        /// <summary>
        /// Turns the violated member expressions into property names, so each assertion compares
        /// plain strings in order.
        /// </summary>
        private static IEnumerable<string> Names(IList<MemberExpression> violations)
        {
            return violations.Select(x => x.Member.Name);
        }

        [Fact]
        public void GoodInputPassesEveryRule()
        {
            var registration = Rules.RegistrationData;

            Assert.Empty(Rules.AuthenticationData.Email.Validate("a@b"));
            // "abcD12" has 6 characters, within 6–12, and matches all three password groups where
            // 2 are required.
            Assert.Empty(registration.Password.Validate("abcD12"));
            Assert.Empty(registration.ThirdPartyId.Validate("id"));
            Assert.Empty(registration.Birthdate.Validate(System.DateTimeOffset.Now));
            Assert.Empty(registration.DisplayName.Validate("Jo Doe"));
        }

        [Fact]
        public void BadInputNamesTheViolatedRules()
        {
            var registration = Rules.RegistrationData;

            // The 24-character address exceeds the 20-character limit and has no "@", so both
            // rules fail.
            Assert.Equal(new[] { "MaxSize", "Pattern" }, Names(Rules.AuthenticationData.Email.Validate("averyveryverylongaddress")));
            // "abc" is 3 characters, under 6, and matches only the lowercase group, 1 of the
            // required 2.
            Assert.Equal(new[] { "MinSize", "PatternGroups" }, Names(registration.Password.Validate("abc")));
            // At 13 characters the password exceeds 12, even though all three groups match.
            Assert.Equal(new[] { "MaxSize" }, Names(registration.Password.Validate("abcdefghijK12")));
            // "J1" is 2 characters, under 3, and its digit fails the letters-and-spaces pattern.
            Assert.Equal(new[] { "MinSize", "Pattern" }, Names(registration.DisplayName.Validate("J1")));
            Assert.Equal(new[] { "Optional" }, Names(registration.Birthdate.Validate(null)));
        }

        [Fact]
        public void MissingValuesFollowEachRulesOptionalCase()
        {
            var registration = Rules.RegistrationData;

            // For required email, whitespace counts as missing, so only "Optional" is reported and
            // the pattern is not checked.
            Assert.Equal(new[] { "Optional" }, Names(Rules.AuthenticationData.Email.Validate(" ")));
            Assert.Empty(registration.Email.Validate(null));
            Assert.Equal(new[] { "Optional" }, Names(registration.DisplayName.Validate("")));
            Assert.Equal(new[] { "Optional" }, Names(registration.Password.Validate(null)));
            // Rules built directly with Optional true accept a blank password, since no other
            // limits are set.
            Assert.Empty(new RegistrationPasswordRules { Optional = true }.Validate(" "));
            Assert.Empty(registration.ThirdPartyId.Validate(" "));
        }
    }
}
