using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Yeast;

namespace Nvidia.GameServices
{
    /// <summary>
    ///     <para>
    ///         NVIDIA Account APIs intended for programmatic access to account information and authentication.
    ///     </para>
    /// </summary>
    public interface IIdentityManager
    {
        /// <summary>
        /// Raised with the account that was signed in.
        /// </summary>
        event EventHandler<EventArgs<IAccount>> AccountSignedIn;

        /// <summary>
        /// Takes a resource and a text and returns the text to use, matching the callback type that
        /// IResourceManager.SetTextCallback accepts.
        /// </summary>
        Func<ApplicationResource, string, string> SetApplicationResourceText { get; set; }

        /// <summary>
        /// Fetches the profile of the given account; an async form exists below.
        /// </summary>
        Profile GetAccountProfile(IAccount account);

        /// <summary>
        ///     <para>
        ///         Asynchronous <see cref="GetAccountProfile"/>.
        ///     </para>
        /// </summary>
        Task<Profile> GetAccountProfileAsync(IAccount account);

        /// <summary>
        /// Lists the accounts saved to this device through SaveAccountToLocalDevice.
        /// </summary>
        IList<IAccount> GetLocalDeviceAccounts();

        /// <summary>
        /// Tells whether the display name in the registration data is not yet taken, so it can be
        /// checked before RegisterAccount.
        /// </summary>
        bool IsDisplayNameFree(IRegistrationData registrationData);

        /// <summary>
        ///     <para>
        ///         Asynchronous <see cref="IsDisplayNameFree"/>.
        ///     </para>
        /// </summary>
        Task<bool> IsDisplayNameFreeAsync(IRegistrationData registrationData);

        /// <summary>
        /// Tells whether the email in the registration data is not yet taken, so it can be checked
        /// before RegisterAccount.
        /// </summary>
        bool IsEmailFree(IRegistrationData registrationData);

        /// <summary>
        ///     <para>
        ///         Asynchronous <see cref="IsEmailFree"/>.
        ///     </para>
        /// </summary>
        Task<bool> IsEmailFreeAsync(IRegistrationData registrationData);

        /// <summary>
        /// Creates an account from email, password, display name and birthdate, and returns it.
        /// </summary>
        IAccount RegisterAccount(IRegistrationData registrationData);

        /// <summary>
        ///     <para>
        ///         Asynchronous <see cref="RegisterAccount"/>.
        ///     </para>
        /// </summary>
        Task<IAccount> RegisterAccountAsync(IRegistrationData registrationData);

        /// <summary>
        ///     <para>
        ///         Registers (or signs in if the account already exists) an account using third-party authentication
        ///         with the token <see cref="IThirdPartyRegistrationData.ThirdPartyId"/>.
        ///         Once the profile is registered, it is also automatically signed in.
        ///     </para>
        /// </summary>
        /// <exception cref="OperationCanceledException">Thrown if the timeout period expires.</exception>
        IAccount RegisterAccountThirdParty(IThirdPartyRegistrationData registrationData, ushort timeoutInSeconds, Action<Uri> uriCallback, CancellationToken cancellationToken);

        /// <summary>
        ///     <para>
        ///         Removes a user reference from the device.
        ///     </para>
        /// </summary>
        /// <param name='userId'>
        ///     User id to remove from device.
        ///     </param>
        void RemoveAccountFromLocalDevice(long userId);

        /// <summary>
        ///     <para>
        ///         Requests a delegate token for a user account.
        ///     </para>
        /// </summary>
        /// <returns>
        ///     The token.
        ///     </returns>
        /// <param name='userId'>
        ///     User id owning the token being requested.
        ///     </param>
        /// <param name='targetClientId'>
        ///     <para>
        ///         Target client for which the delegate token will be validated.
        ///     </para>
        /// </param>
        string RequestDelegateToken(long userId, long targetClientId);

        /// <summary>
        ///     <para>
        ///         Associates an acccount with a device for later use.
        ///     </para>
        /// </summary>
        /// <param name='userId'>
        ///     User id to save to device.
        ///     </param>
        void SaveAccountToLocalDevice(long userId);

        /// <summary>
        /// Signs in with email and password, or with a user id and token, and returns the account.
        /// </summary>
        IAccount SignInAccount(IAuthenticationData authenticationData);

        /// <summary>
        ///     <para>
        ///         Asynchronous <see cref="SignInAccount"/>.
        ///     </para>
        /// </summary>
        Task<IAccount> SignInAccountAsync(IAuthenticationData authenticationData);

        /// <summary>
        ///     <para>
        ///         Signs in an account using third party authentication
        ///         within the timeout period.
        ///     </para>
        /// </summary>
        /// <returns>
        ///     <para>
        ///         A result holding the signed in account, or, if no account exists for the
        ///         third-party identity, the <see cref="IResultOfThirdPartySignIn.RegistrationData" />
        ///         that can be used to register the user at a later date.
        ///     </para>
        /// </returns>
        /// <exception cref="OperationCanceledException">Thrown if the timeout period expires.</exception>
        IResultOfThirdPartySignIn SignInAccountThirdParty(ThirdPartyAuthenticationType authenticationType, ushort timeoutInSeconds, Action<Uri> uriCallback, CancellationToken cancellationToken);

        /// <summary>
        /// Signs out the account with this user id; an async form exists below.
        /// </summary>
        void SignOutAccount(long userId);

        /// <summary>
        ///     <para>
        ///         Asynchronous <see cref="SignOutAccount"/>.
        ///     </para>
        /// </summary>
        Task SignOutAccountAsync(long userId);

        /// <summary>
        /// Sends the changed profile to the service; an async form exists below.
        /// </summary>
        void UpdateAccountProfile(Profile profile);

        /// <summary>
        ///     <para>
        ///         Asynchronous <see cref="UpdateAccountProfile"/>.
        ///     </para>
        /// </summary>
        Task UpdateAccountProfileAsync(Profile profile);
    }
}
