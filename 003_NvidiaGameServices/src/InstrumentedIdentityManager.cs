/*
 * Wraps another IIdentityManager so that each interface method is forwarded unchanged while two
 * analytics hits are sent per call through an IAnalyticsClient. Each wrapper starts a Stopwatch,
 * calls the inner manager and records any exception before rethrowing it. In a finally block it
 * then sends a timing hit and an event hit named after the executing method. Event labels come
 * from GenerateHitLabel, and a user id, when known, goes out as the hit's client id override. The
 * inner manager's AccountSignedIn event is re-raised from this wrapper.
 */
using System;

using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Threading.Tasks;

using Yeast;
using Yeast.GoogleAnalytics;

namespace Nvidia.GameServices
{
    public class InstrumentedIdentityManager : IIdentityManager
    {
        /// <summary>
        /// Fixes the analytics category, the label length cap and the success label once for the
        /// type; their setters are private, so only this class can change them.
        /// </summary>
        static InstrumentedIdentityManager()
        {
            DefaultHitCategory = "Jarvis API";

            LabelMaxLength = 500;

            DefaultSuccessLabel = "Success";
        }

        /// <summary>
        /// Both dependencies must be non-null, and the wrapper never replaces them after
        /// construction because their setters are private.
        /// </summary>
        public InstrumentedIdentityManager(IIdentityManager internalIdentityManager, IAnalyticsClient analyticsClient)
        {
            if (internalIdentityManager == null)
            {
                throw new ArgumentNullException("internalIdentityManager");
            }

            if (analyticsClient == null)
            {
                throw new ArgumentNullException("analyticsClient");
            }

            InternalIdentityManager = internalIdentityManager;

            AnalyticsClient = analyticsClient;

            // Subscribes to the inner manager so each AccountSignedIn it raises is re-raised here
            // with the original sender and args; the subscription keeps this wrapper reachable for
            // as long as the inner manager lives.
            InternalIdentityManager.AccountSignedIn += ((sender, args) => { AccountSignedIn(sender, args); });
        }

        /// <summary>
        /// Starting with an empty delegate means invoking the event from the forwarding lambda
        /// never meets null, even with no outside subscribers.
        /// </summary>
        public event EventHandler<Yeast.EventArgs<IAccount>> AccountSignedIn = delegate { };

        /// <summary>
        /// Label sent for calls that finish without an exception.
        /// </summary>
        public static string DefaultSuccessLabel { get; private set; }

        /// <summary>
        /// Used as the category of both timing and event hits.
        /// </summary>
        public static string DefaultHitCategory { get; private set; }

        /// <summary>
        /// Cap applied by GenerateHitLabel to every label, whether it reports success or an error.
        /// </summary>
        public static int LabelMaxLength { get; private set; }

        public IIdentityManager InternalIdentityManager { get; private set; }

        public IAnalyticsClient AnalyticsClient { get; private set; }

        /// <summary>
        /// Builds the event label: the success label when no exception is given, otherwise an error
        /// description. For a GameServiceException of kind Network with status 404 the label is
        /// "Error: Network [23] - HTTP Status: NotFound [404] ". For any other exception it is the
        /// type name and message, such as "TimeoutException - timed out".
        /// </summary>
        public string GenerateHitLabel(Exception exception = null)
        {
            string result = DefaultSuccessLabel;
            if (exception != null)
            {
                var gsException = exception as GameServiceException;
                if (gsException != null)
                {
                    // The cast to ushort puts the numeric code beside its name, and the trailing
                    // space stays in the label.
                    result = string.Format("Error: {0} [{1}] - HTTP Status: {2} [{3}] ", gsException.ExceptionType, (ushort)gsException.ExceptionType, gsException.StatusCode, gsException.StatusCodeId);
                }
                else
                {
                    // Other exceptions carry no status, so only the runtime type's short name and
                    // the message are used.
                    result = string.Format("{0} - {1}", exception.GetType().Name, exception.Message);
                }
            }

            // Cuts the label to LabelMaxLength characters; Math.Min keeps shorter labels whole, so
            // a 620-character message yields its first 500 characters and "Success" stays as it
            // is.
            result = result.Substring(0, Math.Min(result.Length, LabelMaxLength));

            return result;
        }

        /// <summary>
        /// Each wrapper below follows one pattern: time the inner call, remember any exception,
        /// rethrow it unchanged, and report from finally whether the call returned or threw. The
        /// attribute lets the catch block also see corrupted-state exceptions, so those are
        /// reported too before being rethrown.
        /// </summary>
        [HandleProcessCorruptedStateExceptions, System.Security.SecurityCritical]
        public Profile GetAccountProfile(IAccount account)
        {
            // Started before the inner call, so the elapsed time read in finally covers the whole
            // call, including a call that fails.
            var timer = new Stopwatch();
            timer.Start();

            Exception apiException = null;
            try
            {
                // The inner result is returned untouched; finally still runs after this return.
                return InternalIdentityManager.GetAccountProfile(account);
            }
            catch (Exception exception)
            {
                apiException = exception;
                // A bare throw keeps the original stack trace; the exception is only observed,
                // never swallowed or wrapped.
                throw;
            }
            finally
            {
                // Gives the name of the executing method, here "GetAccountProfile", which becomes
                // the hit's action and timing variable.
                var methodName = MethodInfo.GetCurrentMethod().Name;
                // The returned tasks are not awaited; the caller gets its result or exception once
                // both sends have been started.
                SendTimingHitForMethod(methodName, timer.ElapsedMilliseconds);
                // The account passed in supplies the user id, so the id is reported even when the
                // inner call throws.
                SendEventHitForMethod(methodName, apiException, account.Id);
            }
        }

        /// <summary>
        /// The async wrappers time and catch only the synchronous part of the inner call. Once the
        /// Task is returned the finally block runs, so the timing reflects how long it took to
        /// obtain the Task. An exception that later faults the Task does not appear in the label.
        /// </summary>
        [System.Security.SecurityCritical, HandleProcessCorruptedStateExceptions]
        public Task<Profile> GetAccountProfileAsync(IAccount account)
        {
            var timer = new Stopwatch();
            timer.Start();

            Exception apiException = null;
            try
            {
                return InternalIdentityManager.GetAccountProfileAsync(account);
            }
            catch (Exception exception)
            {
                apiException = exception;
                throw;
            }
            finally
            {
                var methodName = MethodInfo.GetCurrentMethod().Name;
                SendTimingHitForMethod(methodName, timer.ElapsedMilliseconds);
                SendEventHitForMethod(methodName, apiException, account.Id);
            }
        }

        /// <summary>
        /// No user is involved, so the event hit carries no client id override.
        /// </summary>
        [HandleProcessCorruptedStateExceptions, System.Security.SecurityCritical]
        public IList<IAccount> GetLocalDeviceAccounts()
        {
            var timer = new Stopwatch();
            timer.Start();

            Exception apiException = null;
            try
            {
                return InternalIdentityManager.GetLocalDeviceAccounts();
            }
            catch (Exception exception)
            {
                apiException = exception;
                throw;
            }
            finally
            {
                var methodName = MethodInfo.GetCurrentMethod().Name;
                SendTimingHitForMethod(methodName, timer.ElapsedMilliseconds);
                SendEventHitForMethod(methodName, apiException);
            }
        }

        /// <summary>
        /// Reports without a user id; the registration data is not inspected here.
        /// </summary>
        [System.Security.SecurityCritical, HandleProcessCorruptedStateExceptions]
        public bool IsDisplayNameFree(IRegistrationData registrationData)
        {
            var timer = new Stopwatch();
            timer.Start();

            Exception apiException = null;
            try
            {
                return InternalIdentityManager.IsDisplayNameFree(registrationData);
            }
            catch (Exception exception)
            {
                apiException = exception;
                throw;
            }
            finally
            {
                var methodName = MethodInfo.GetCurrentMethod().Name;
                SendTimingHitForMethod(methodName, timer.ElapsedMilliseconds);
                SendEventHitForMethod(methodName, apiException);
            }
        }

        /// <summary>
        /// Same pattern as the synchronous check, timing only until the inner Task is returned.
        /// </summary>
        [HandleProcessCorruptedStateExceptions, System.Security.SecurityCritical]
        public Task<bool> IsDisplayNameFreeAsync(IRegistrationData registrationData)
        {
            var timer = new Stopwatch();
            timer.Start();

            Exception apiException = null;
            try
            {
                return InternalIdentityManager.IsDisplayNameFreeAsync(registrationData);
            }
            catch (Exception exception)
            {
                apiException = exception;
                throw;
            }
            finally
            {
                var methodName = MethodInfo.GetCurrentMethod().Name;
                SendTimingHitForMethod(methodName, timer.ElapsedMilliseconds);
                SendEventHitForMethod(methodName, apiException);
            }
        }

        /// <summary>
        /// The email check mirrors IsDisplayNameFree, with a timing hit plus an event hit that has
        /// no user id.
        /// </summary>
        [HandleProcessCorruptedStateExceptions, System.Security.SecurityCritical]
        public bool IsEmailFree(IRegistrationData registrationData)
        {
            var timer = new Stopwatch();
            timer.Start();

            Exception apiException = null;
            try
            {
                return InternalIdentityManager.IsEmailFree(registrationData);
            }
            catch (Exception exception)
            {
                apiException = exception;
                throw;
            }
            finally
            {
                var methodName = MethodInfo.GetCurrentMethod().Name;
                SendTimingHitForMethod(methodName, timer.ElapsedMilliseconds);
                SendEventHitForMethod(methodName, apiException);
            }
        }

        [System.Security.SecurityCritical, HandleProcessCorruptedStateExceptions]
        public Task<bool> IsEmailFreeAsync(IRegistrationData registrationData)
        {
            var timer = new Stopwatch();
            timer.Start();

            Exception apiException = null;
            try
            {
                return InternalIdentityManager.IsEmailFreeAsync(registrationData);
            }
            catch (Exception exception)
            {
                apiException = exception;
                throw;
            }
            finally
            {
                var methodName = MethodInfo.GetCurrentMethod().Name;
                SendTimingHitForMethod(methodName, timer.ElapsedMilliseconds);
                SendEventHitForMethod(methodName, apiException);
            }
        }

        [HandleProcessCorruptedStateExceptions, System.Security.SecurityCritical]
        public IAccount RegisterAccount(IRegistrationData registrationData)
        {
            var timer = new Stopwatch();
            timer.Start();

            Exception apiException = null;

            // Stays null until the inner call returns, so a failed registration is reported
            // without a user id and a successful one with the new account's id.
            long? userId = null;
            try
            {
                var result = InternalIdentityManager.RegisterAccount(registrationData);
                userId = result.Id;
                return result;
            }
            catch (Exception exception)
            {
                apiException = exception;
                throw;
            }
            finally
            {
                var methodName = MethodInfo.GetCurrentMethod().Name;
                SendTimingHitForMethod(methodName, timer.ElapsedMilliseconds);
                SendEventHitForMethod(methodName, apiException, userId);
            }
        }

        /// <summary>
        /// Unlike RegisterAccount, no id is taken from the result here, since the account is only
        /// available after the Task completes.
        /// </summary>
        [HandleProcessCorruptedStateExceptions, System.Security.SecurityCritical]
        public Task<IAccount> RegisterAccountAsync(IRegistrationData registrationData)
        {
            var timer = new Stopwatch();
            timer.Start();

            Exception apiException = null;
            try
            {
                return InternalIdentityManager.RegisterAccountAsync(registrationData);
            }
            catch (Exception exception)
            {
                apiException = exception;
                throw;
            }
            finally
            {
                var methodName = MethodInfo.GetCurrentMethod().Name;
                SendTimingHitForMethod(methodName, timer.ElapsedMilliseconds);
                SendEventHitForMethod(methodName, apiException);
            }
        }

        /// <summary>
        /// Passes the timeout, callback and cancellation token straight through. An
        /// OperationCanceledException thrown by the inner call is labelled with its type name and
        /// message, like any other exception.
        /// </summary>
        [System.Security.SecurityCritical, HandleProcessCorruptedStateExceptions]
        public IAccount RegisterAccountThirdParty(IThirdPartyRegistrationData registrationData, ushort timeoutInSeconds, Action<Uri> uriCallback, CancellationToken cancellationToken)
        {
            var timer = new Stopwatch();
            timer.Start();

            Exception apiException = null;

            long? userId = null;
            try
            {
                var result = InternalIdentityManager.RegisterAccountThirdParty(registrationData, timeoutInSeconds, uriCallback, cancellationToken);
                // Taken only from a returned account, so a timeout or cancellation leaves the hit
                // without a user id.
                userId = result.Id;
                return result;
            }
            catch (Exception exception)
            {
                apiException = exception;
                throw;
            }
            finally
            {
                var methodName = MethodInfo.GetCurrentMethod().Name;
                SendTimingHitForMethod(methodName, timer.ElapsedMilliseconds);
                SendEventHitForMethod(methodName, apiException, userId);
            }
        }

        [HandleProcessCorruptedStateExceptions, System.Security.SecurityCritical]
        public void RemoveAccountFromLocalDevice(Int64 userId)
        {
            var timer = new Stopwatch();
            timer.Start();

            Exception apiException = null;
            try
            {
                InternalIdentityManager.RemoveAccountFromLocalDevice(userId);
            }
            catch (Exception exception)
            {
                apiException = exception;
                throw;
            }
            finally
            {
                var methodName = MethodInfo.GetCurrentMethod().Name;
                SendTimingHitForMethod(methodName, timer.ElapsedMilliseconds);
                SendEventHitForMethod(methodName, apiException);
            }
        }

        /// <summary>
        /// The delegate token is returned to the caller but never placed in any hit; only the
        /// requesting user id is reported.
        /// </summary>
        [System.Security.SecurityCritical, HandleProcessCorruptedStateExceptions]
        public string RequestDelegateToken(Int64 userId, Int64 targetClientId)
        {
            var timer = new Stopwatch();
            timer.Start();

            Exception apiException = null;
            try
            {
                return InternalIdentityManager.RequestDelegateToken(userId, targetClientId);
            }
            catch (Exception exception)
            {
                apiException = exception;
                throw;
            }
            finally
            {
                var methodName = MethodInfo.GetCurrentMethod().Name;
                SendTimingHitForMethod(methodName, timer.ElapsedMilliseconds);
                SendEventHitForMethod(methodName, apiException, userId);
            }
        }

        /// <summary>
        /// The passed-in user id is reported whether or not saving succeeds.
        /// </summary>
        [HandleProcessCorruptedStateExceptions, System.Security.SecurityCritical]
        public void SaveAccountToLocalDevice(Int64 userId)
        {
            var timer = new Stopwatch();
            timer.Start();

            Exception apiException = null;
            try
            {
                InternalIdentityManager.SaveAccountToLocalDevice(userId);
            }
            catch (Exception exception)
            {
                apiException = exception;
                throw;
            }
            finally
            {
                var methodName = MethodInfo.GetCurrentMethod().Name;
                SendTimingHitForMethod(methodName, timer.ElapsedMilliseconds);
                SendEventHitForMethod(methodName, apiException, userId);
            }
        }

        /// <summary>
        /// The id comes from the signed-in account, so only successful sign-ins carry a user id in
        /// their event hit.
        /// </summary>
        [HandleProcessCorruptedStateExceptions, System.Security.SecurityCritical]
        public IAccount SignInAccount(IAuthenticationData authenticationData)
        {
            var timer = new Stopwatch();
            timer.Start();

            Exception apiException = null;

            long? userId = null;
            try
            {
                var result = InternalIdentityManager.SignInAccount(authenticationData);
                userId = result.Id;
                return result;
            }
            catch (Exception exception)
            {
                apiException = exception;
                throw;
            }
            finally
            {
                var methodName = MethodInfo.GetCurrentMethod().Name;
                SendTimingHitForMethod(methodName, timer.ElapsedMilliseconds);
                SendEventHitForMethod(methodName, apiException, userId);
            }
        }

        [System.Security.SecurityCritical, HandleProcessCorruptedStateExceptions]
        public Task<IAccount> SignInAccountAsync(IAuthenticationData authenticationData)
        {
            var timer = new Stopwatch();
            timer.Start();

            Exception apiException = null;

            long? userId = null;
            try
            {
                var result = InternalIdentityManager.SignInAccountAsync(authenticationData);
                return result;
            }
            catch (Exception exception)
            {
                apiException = exception;
                throw;
            }
            finally
            {
                var methodName = MethodInfo.GetCurrentMethod().Name;
                SendTimingHitForMethod(methodName, timer.ElapsedMilliseconds);
                SendEventHitForMethod(methodName, apiException, userId);
            }
        }

        [HandleProcessCorruptedStateExceptions, System.Security.SecurityCritical]
        public IResultOfThirdPartySignIn SignInAccountThirdParty(ThirdPartyAuthenticationType authenticationType, ushort timeoutInSeconds, Action<Uri> uriCallback, CancellationToken cancellationToken)
        {
            var timer = new Stopwatch();
            timer.Start();

            Exception apiException = null;

            long? userId = null;
            try
            {
                var result = InternalIdentityManager.SignInAccountThirdParty(authenticationType, timeoutInSeconds, uriCallback, cancellationToken);
                // If the result holds no signed-in account the id stays null, so the hit goes out
                // without an override instead of the wrapper throwing.
                userId = result.SignedInAccount == null ? (long?)null : result.SignedInAccount.Id;
                return result;
            }
            catch (Exception exception)
            {
                apiException = exception;
                throw;
            }
            finally
            {
                var methodName = MethodInfo.GetCurrentMethod().Name;
                SendTimingHitForMethod(methodName, timer.ElapsedMilliseconds);
                SendEventHitForMethod(methodName, apiException, userId);
            }
        }

        /// <summary>
        /// Reports the passed-in user id even when sign-out fails.
        /// </summary>
        [HandleProcessCorruptedStateExceptions, System.Security.SecurityCritical]
        public void SignOutAccount(Int64 userId)
        {
            var timer = new Stopwatch();
            timer.Start();

            Exception apiException = null;
            try
            {
                InternalIdentityManager.SignOutAccount(userId);
            }
            catch (Exception exception)
            {
                apiException = exception;
                throw;
            }
            finally
            {
                var methodName = MethodInfo.GetCurrentMethod().Name;
                SendTimingHitForMethod(methodName, timer.ElapsedMilliseconds);
                SendEventHitForMethod(methodName, apiException, userId);
            }
        }

        /// <summary>
        /// The user id is known up front, so it is reported even though the returned Task may still
        /// be running.
        /// </summary>
        [HandleProcessCorruptedStateExceptions, System.Security.SecurityCritical]
        public Task SignOutAccountAsync(Int64 userId)
        {
            var timer = new Stopwatch();
            timer.Start();

            Exception apiException = null;
            try
            {
                return InternalIdentityManager.SignOutAccountAsync(userId);
            }
            catch (Exception exception)
            {
                apiException = exception;
                throw;
            }
            finally
            {
                var methodName = MethodInfo.GetCurrentMethod().Name;
                SendTimingHitForMethod(methodName, timer.ElapsedMilliseconds);
                SendEventHitForMethod(methodName, apiException, userId);
            }
        }

        /// <summary>
        /// The profile's UserId identifies the user; it is read after the inner call has run.
        /// </summary>
        [System.Security.SecurityCritical, HandleProcessCorruptedStateExceptions]
        public void UpdateAccountProfile(Profile profile)
        {
            var timer = new Stopwatch();
            timer.Start();

            Exception apiException = null;
            try
            {
                InternalIdentityManager.UpdateAccountProfile(profile);
            }
            catch (Exception exception)
            {
                apiException = exception;
                throw;
            }
            finally
            {
                var methodName = MethodInfo.GetCurrentMethod().Name;
                SendTimingHitForMethod(methodName, timer.ElapsedMilliseconds);
                SendEventHitForMethod(methodName, apiException, profile.UserId);
            }
        }

        /// <summary>
        /// Same as UpdateAccountProfile, but the inner Task is returned as soon as it is produced.
        /// </summary>
        [HandleProcessCorruptedStateExceptions, System.Security.SecurityCritical]
        public Task UpdateAccountProfileAsync(Profile profile)
        {
            var timer = new Stopwatch();
            timer.Start();

            Exception apiException = null;
            try
            {
                return InternalIdentityManager.UpdateAccountProfileAsync(profile);
            }
            catch (Exception exception)
            {
                apiException = exception;
                throw;
            }
            finally
            {
                var methodName = MethodInfo.GetCurrentMethod().Name;
                SendTimingHitForMethod(methodName, timer.ElapsedMilliseconds);
                SendEventHitForMethod(methodName, apiException, profile.UserId);
            }
        }

        /// <summary>
        /// Builds and sends the event hit: the category is the fixed default, the action is the
        /// method name and the label comes from GenerateHitLabel. With a user id such as 42 the hit
        /// also sets ClientIdOverride to "42"; without one that property is left unset.
        /// </summary>
        private Task<HitResult> SendEventHitForMethod(string methodName, Exception apiException, long? userId = null)
        {
            if (userId != null)
            {
                return AnalyticsClient.SendHitAsync(new EventHit { Category = DefaultHitCategory, Action = methodName, Label = GenerateHitLabel(apiException), ClientIdOverride = userId.ToString() });
            }
            else
            {
                return AnalyticsClient.SendHitAsync(new EventHit { Category = DefaultHitCategory, Action = methodName, Label = GenerateHitLabel(apiException) });
            }
        }

        /// <summary>
        /// Sends the elapsed time with the method name as both variable and label, for example
        /// "SignOutAccount" with 85 ms.
        /// </summary>
        private Task<HitResult> SendTimingHitForMethod(string methodName, Int64 milliseconds)
        {
            return AnalyticsClient.SendHitAsync(new TimingHit { Category = DefaultHitCategory, Variable = methodName, Label = methodName, TimingInMilliseconds = milliseconds });
        }

        /// <summary>
        /// Plain storage: setting it here does not pass the function to the inner manager, and the
        /// inner manager's value is never read.
        /// </summary>
        public Func<ApplicationResource, string, string> SetApplicationResourceText { get; set; }
    }
}
