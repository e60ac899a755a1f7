using System;
using Yeast;

namespace Touchstone.Accounts.Model
{
    /// <summary>
    /// The browser window in which the caller's UI shows an external sign-in.
    /// </summary>
    public interface IExternalLoginHost
    {
        /// <summary>
        /// Raised when the window closes.
        /// </summary>
        event EventHandler ExternalLoginViewClosed;

        /// <summary>
        /// Raised with each address the window's browser shows.
        /// </summary>
        event EventHandler<EventArgs<Uri>> ExternalBrowserSourceUpdated;

        /// <summary>
        /// Opens the window at the provider's login path.
        /// </summary>
        void BeginExternalAuthorization(ExternalAuthenticationProviderSettings settings);

        void RequestLoginBrowserNavigate(LoginBrowserNavigationSettings settings);

        void CloseExternalLoginWindow();
    }
}
