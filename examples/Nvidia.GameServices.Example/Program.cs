/*
 * Runs three console demonstrations in turn. First, an InstrumentedIdentityManager wraps a
 * Null.IdentityManager and a client that prints each analytics hit; two identity calls are made,
 * and a NotImplementedException from either is reported without stopping the run. Next, validation
 * rules are read from embedded JSON and sample emails and passwords are checked against them.
 * Last, the Windows identity is printed before, inside and after a
 * WindowsThreadPrincipalImpersonationContext block.
 */
using System;
using System.Linq;
using System.Security.Principal;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Nvidia.GameServices.Utilities;
using Nvidia.GameServices.Validation;
using Yeast.GoogleAnalytics;

namespace Nvidia.GameServices.Example
{
    internal static class Program
    {
        private class PrintingAnalyticsClient : IAnalyticsClient
        {
            /// <summary>
            /// Serializes the hit with Json.NET for display and sends it nowhere. It returns an
            /// already completed task holding an empty HitResult, so awaiting callers never wait.
            /// </summary>
            public Task<HitResult> SendHitAsync(Hit hit)
            {
                Console.WriteLine("  hit: {0}", JsonConvert.SerializeObject(hit));
                return Task.FromResult(new HitResult());
            }
        }

        /// <summary>
        /// The samples fall on both sides of these rules. "not an email" has spaces and no @, so
        /// the email pattern cannot match. "Secret-42" is 9 characters with lowercase, uppercase,
        /// digit and symbol, while "short" is 5 characters, under minsize 8, with lowercase only.
        /// </summary>
        private const string RulesJson = @"{ ""RegistrationData"": {
            ""email"": { ""pattern"": ""^[^@\\s]+@[^@\\s]+\\.[a-z]+$"", ""maxsize"": 64, ""optional"": false },
            ""password"": { ""minsize"": 8, ""maxsize"": 32,
                ""patternGroups"": { ""required"": 3, ""patterns"": [ ""[a-z]"", ""[A-Z]"", ""[0-9]"", ""[^A-Za-z0-9]"" ] } } } }";

        private static void Main()
        {
            var identity = new InstrumentedIdentityManager(new Null.IdentityManager(), new PrintingAnalyticsClient());
            foreach (var call in new Action[] { () => identity.GetLocalDeviceAccounts(), () => identity.SignOutAccount(42) })
            {
                try
                {
                    call();
                }
                catch (NotImplementedException exception)
                {
                    Console.WriteLine("call threw {0}", exception.GetType().Name);
                }
            }

            var rules = JsonConvert.DeserializeObject<ValidationRules>(RulesJson).RegistrationData;
            foreach (var email in new[] { "player@example.com", "not an email" })
                Console.WriteLine("email '{0}' violates: [{1}]", email, string.Join(", ", rules.Email.Validate(email).Select(x => x.Member.Name)));
            foreach (var password in new[] { "Secret-42", "short" })
                Console.WriteLine("password '{0}' violates: [{1}]", password, string.Join(", ", rules.Password.Validate(password).Select(x => x.Member.Name)));

            Console.WriteLine("identity before: {0}", WindowsIdentity.GetCurrent().Name);
            using (new WindowsThreadPrincipalImpersonationContext("nobody", null))
            {
                Console.WriteLine("identity during: {0}", WindowsIdentity.GetCurrent().Name);
            }
            Console.WriteLine("identity after: {0}", WindowsIdentity.GetCurrent().Name);
        }
    }
}
