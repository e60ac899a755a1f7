/*
 * Tests that an impersonation context switches both the process's Windows identity and the thread
 * principal to the given account, and restores the earlier identity on dispose. It refuses a blank
 * name with ArgumentNullException. A failed logon becomes a SecurityException that carries the
 * native error code. Nested contexts must be undone in reverse order.
 */
using System;
using System.Security;
using System.Security.Principal;
using System.Threading;
using Nvidia.GameServices.Utilities;
using Xunit;

namespace Nvidia.GameServices.Tests
{
    /// <summary>
    /// Impersonation switches the effective user of the whole process, so these run alone.
    /// </summary>
    [CollectionDefinition("Impersonation", DisableParallelization = true)]
    public class ImpersonationCollection
    {
    }

    [Collection("Impersonation")]
    public class ImpersonationTests
    {
        [Fact]
        public void ImpersonatesAnAccountUntilDisposed()
        {
            var before = WindowsIdentity.GetCurrent().Name;

            using (new WindowsThreadPrincipalImpersonationContext("nobody", "any password"))
            {
                Assert.Equal("nobody", WindowsIdentity.GetCurrent().Name);
                Assert.Equal("nobody", Thread.CurrentPrincipal.Identity.Name);
            }

            // After disposal both the Windows identity and the thread principal return to the
            // account that ran before.
            Assert.Equal(before, WindowsIdentity.GetCurrent().Name);
            Assert.Equal(before, Thread.CurrentPrincipal.Identity.Name);
        }

        [Fact]
        public void RefusesBlankAndUnknownAccounts()
        {
            Assert.Throws<ArgumentNullException>(() => new WindowsThreadPrincipalImpersonationContext(" ", null));
            var refused = Assert.Throws<SecurityException>(() => new WindowsThreadPrincipalImpersonationContext("no-such-account", null));
            // The logon failure arrives as a Win32Exception inside the SecurityException, with its
            // native error code kept.
            Assert.Equal(1326, ((System.ComponentModel.Win32Exception)refused.InnerException).NativeErrorCode);
        }

        [Fact]
        public void NestedContextsAreUndoneLastInFirstOut()
        {
            var outer = new WindowsThreadPrincipalImpersonationContext("nobody", null);
            // Once the process runs as nobody, it may switch to no other account.
            var inner = new WindowsThreadPrincipalImpersonationContext("nobody", null);
            try
            {
                // Disposing the outer context while the inner one is still active is refused.
                Assert.Throws<InvalidOperationException>(() => outer.Dispose());
            }
            finally
            {
                // The inner context is undone first, so the outer dispose that follows succeeds.
                inner.Dispose();
                outer.Dispose();
            }

            // Only the second dispose, made in the right order, marks the outer context disposed.
            Assert.True(outer.IsDisposed);
        }
    }
}
