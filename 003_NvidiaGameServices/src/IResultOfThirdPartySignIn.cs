namespace Nvidia.GameServices
{
    /// <summary>
    /// Exactly one outcome applies: either an account was signed in, or registration data is handed
    /// back for a later sign-up.
    /// </summary>
    public interface IResultOfThirdPartySignIn
    {
        /// <summary>
        ///     <para>
        ///         Will not be <c>null</c> if SignedInAccount is <c>null</c>.
        ///     </para>
        /// </summary>
        IThirdPartyRegistrationData RegistrationData { get; set; }

        /// <summary>
        ///     <para>
        ///         If successful, the signed in account. Otherwise <c>null</c>.
        ///     </para>
        /// </summary>
        IAccount SignedInAccount { get; set; }
    }
}
