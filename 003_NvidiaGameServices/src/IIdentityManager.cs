using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Threading;


namespace Nvidia.GameServices
{
    /// <summary>
    /// Identity operations: sign-in, registration, profiles and accounts stored on the local
    /// device. Most have a blocking and a Task-returning form.
    /// </summary>
    public interface IIdentityManager
    {
        event EventHandler<Yeast.EventArgs<IAccount>> AccountSignedIn;

        Profile GetAccountProfile(IAccount account);

        Task<Profile> GetAccountProfileAsync(IAccount account);

        IList<IAccount> GetLocalDeviceAccounts();

        bool IsDisplayNameFree(IRegistrationData registrationData);

        Task<bool> IsDisplayNameFreeAsync(IRegistrationData registrationData);

        bool IsEmailFree(IRegistrationData registrationData);

        Task<bool> IsEmailFreeAsync(IRegistrationData registrationData);

        IAccount RegisterAccount(IRegistrationData registrationData);

        Task<IAccount> RegisterAccountAsync(IRegistrationData registrationData);

        /// <summary>
        /// The third-party flows hand a URI to uriCallback, give up after timeoutInSeconds and can
        /// be cancelled through the token.
        /// </summary>
        IAccount RegisterAccountThirdParty(IThirdPartyRegistrationData registrationData, ushort timeoutInSeconds, Action<Uri> uriCallback, CancellationToken cancellationToken);

        void RemoveAccountFromLocalDevice(Int64 userId);

        string RequestDelegateToken(Int64 userId, Int64 targetClientId);

        void SaveAccountToLocalDevice(Int64 userId);

        IAccount SignInAccount(IAuthenticationData authenticationData);

        Task<IAccount> SignInAccountAsync(IAuthenticationData authenticationData);

        /// <summary>
        /// The result may hold no signed-in account; callers must check SignedInAccount for null.
        /// </summary>
        IResultOfThirdPartySignIn SignInAccountThirdParty(ThirdPartyAuthenticationType authenticationType, ushort timeoutInSeconds, Action<Uri> uriCallback, CancellationToken cancellationToken);

        void SignOutAccount(Int64 userId);

        Task SignOutAccountAsync(Int64 userId);

        void UpdateAccountProfile(Profile profile);

        Task UpdateAccountProfileAsync(Profile profile);
    }
}
