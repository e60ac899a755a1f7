/*
 * The address the login window's browser is asked to show next.
 */
using System;

namespace Touchstone.Accounts.Model
{
    public class LoginBrowserNavigationSettings
    {
        public Uri Uri { get; set; }
    }
}
