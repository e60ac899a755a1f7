using System;

namespace Touchstone.Accounts.Model
{
    /// <summary>
    /// Where and how the login window opens for one provider.
    /// </summary>
    public class ExternalAuthenticationProviderSettings
    {
        public Uri LoginPath { get; set; }

        public int ContentHeight { get; set; }

        public int ContentWidth { get; set; }

        public string DisplayName { get; set; }
    }
}
