/*
 * An IIdentityManager in which only two members work: SetApplicationResourceText stores whatever
 * delegate is assigned, and AccountSignedIn accepts subscribers but is never raised here. Every
 * profile, registration, sign-in, sign-out and local-device method throws NotImplementedException,
 * whatever its arguments.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Yeast;

namespace Nvidia.GameServices.Null
{
    public class IdentityManager : IIdentityManager
    {
        #region IIdentityManager Implementation
        /// <summary>
        /// Stored and returned as assigned, null included, and nothing in this class invokes it.
        /// </summary>
        public Func<ApplicationResource, string, string> SetApplicationResourceText { get; set; }

        /// <summary>
        /// Seeded with an empty lambda, so the backing delegate is non-null from construction
        /// onward and could be invoked without a null check.
        /// </summary>
        private EventHandler<EventArgs<IAccount>> _accountSignedIn = ( sender, args ) => { };
        /// <summary>
        /// The custom accessors chain handlers onto the seeded delegate, and removing a handler
        /// that was never added leaves the delegate unchanged.
        /// </summary>
        public event EventHandler<EventArgs<IAccount>> AccountSignedIn
        {
            add { _accountSignedIn += value; }
            remove { _accountSignedIn -= value; }
        }

        public Profile GetAccountProfile(IAccount account)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Like each Async method here, this throws during the call itself and does not return a
        /// faulted Task, so a caller that keeps the Task to await later still gets the exception at
        /// once.
        /// </summary>
        public Task<Profile> GetAccountProfileAsync(IAccount account)
        {
            throw new NotImplementedException();
        }

        public IList<IAccount> GetLocalDeviceAccounts()
        {
            throw new NotImplementedException();
        }

        public bool IsDisplayNameFree(IRegistrationData registrationData)
        {
            throw new NotImplementedException();
        }

        public Task<bool> IsDisplayNameFreeAsync(IRegistrationData registrationData)
        {
            throw new NotImplementedException();
        }

        public bool IsEmailFree(IRegistrationData registrationData)
        {
            throw new NotImplementedException();
        }

        public Task<bool> IsEmailFreeAsync(IRegistrationData registrationData)
        {
            throw new NotImplementedException();
        }

        public IAccount RegisterAccount(IRegistrationData registrationData)
        {
            throw new NotImplementedException();
        }

        public Task<IAccount> RegisterAccountAsync(IRegistrationData registrationData)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The timeout, URI callback and cancellation token are never looked at, so cancelling the
        /// token does not prevent the exception.
        /// </summary>
        public IAccount RegisterAccountThirdParty(IThirdPartyRegistrationData registrationData, ushort timeoutInSeconds, Action<Uri> uriCallback, CancellationToken cancellationToken)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// No check is made on userId, so any value, zero or negative included, reaches the same
        /// exception.
        /// </summary>
        public void RemoveAccountFromLocalDevice(long userId)
        {
            throw new NotImplementedException();
        }

        public string RequestDelegateToken(long userId, long targetClientId)
        {
            throw new NotImplementedException();
        }

        public void SaveAccountToLocalDevice(long userId)
        {
            throw new NotImplementedException();
        }

        public IAccount SignInAccount(IAuthenticationData authenticationData)
        {
            throw new NotImplementedException();
        }

        public Task<IAccount> SignInAccountAsync(IAuthenticationData authenticationData)
        {
            throw new NotImplementedException();
        }

        public IResultOfThirdPartySignIn SignInAccountThirdParty(ThirdPartyAuthenticationType authenticationType, ushort timeoutInSeconds, Action<Uri> uriCallback, CancellationToken cancellationToken)
        {
            throw new NotImplementedException();
        }

        public void SignOutAccount(long userId)
        {
            throw new NotImplementedException();
        }

        public Task SignOutAccountAsync(long userId)
        {
            throw new NotImplementedException();
        }

        public void UpdateAccountProfile(Profile profile)
        {
            throw new NotImplementedException();
        }

        public Task UpdateAccountProfileAsync(Profile profile)
        {
            throw new NotImplementedException();
        }
        #endregion
    }
}
