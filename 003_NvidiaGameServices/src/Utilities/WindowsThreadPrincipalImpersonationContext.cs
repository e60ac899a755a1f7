/*
 * Logs a Windows user on with a password, then impersonates that user on the current thread and
 * sets Thread.CurrentPrincipal to match, all from within the constructor. Dispose undoes both
 * steps. Each thread keeps its own stack of live contexts, so nested impersonations must be
 * disposed in reverse order of creation, on the thread that created them, or undoing throws.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Permissions;
using System.Security.Principal;
using System.Threading;
using Yeast.Extensions;

namespace Nvidia.GameServices.Utilities
{
    public class WindowsThreadPrincipalImpersonationContext : IDisposable
    {
        #region Win32 API Constant

        //http://msdn.microsoft.com/en-us/library/windows/desktop/aa378184%28v=vs.85%29.aspx
        private const int LogOnTypeInteractive = 2;

        //http://msdn.microsoft.com/en-us/library/windows/desktop/aa378184%28v=vs.85%29.aspx
        private const int LogOnProviderDefault = 0;

        #endregion

        #region Win32 API DLL Imports

        //http://msdn.microsoft.com/en-us/library/windows/desktop/aa378184%28v=vs.85%29.aspx
        [DllImport("advapi32.dll", SetLastError = true)]
        private static extern bool LogonUser(string lpszUsername, string lpszDomain, string lpszPassword, int dwLogonType, int dwLogonProvider, ref IntPtr phToken);

        //http://msdn.microsoft.com/en-us/library/windows/desktop/ms724211%28v=vs.85%29.aspx
        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        private static extern bool CloseHandle(IntPtr handle);

        //http://msdn.microsoft.com/en-us/library/windows/desktop/aa446616%28v=vs.85%29.aspx
        [DllImport("advapi32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern bool DuplicateToken(IntPtr existingTokenHandle, int securityImpersonationLevel, ref IntPtr duplicateTokenHandle);


        #endregion

        #region Private Fields

        /// <summary>
        /// ThreadStatic gives each thread its own stack, which starts null on every thread, so
        /// ContextStack creates it on first use and does not rely on an initializer.
        /// </summary>
        [ThreadStatic]
        private static Stack<WindowsThreadPrincipalImpersonationContext> _contextStack;

        private static Stack<WindowsThreadPrincipalImpersonationContext> ContextStack
        {
            get { return _contextStack ?? ( _contextStack = new Stack<WindowsThreadPrincipalImpersonationContext>() ); }
        }

        /// <summary>
        /// Set by Impersonate and cleared when impersonation is undone, and its nullness also
        /// serves as the disposed flag that IsDisposed reads.
        /// </summary>
        private WindowsImpersonationContext _impersonationContext;

        #endregion

        public string Username { get; private set; }
        public string Password { get; private set; }
        public string Domain { get; private set; }

        public bool IsDisposed
        {
            get { return _impersonationContext == null; }
        }

        /// <summary>
        /// The thread already runs as the given user once construction succeeds, and if
        /// construction fails no context exists to dispose.
        /// </summary>
        public WindowsThreadPrincipalImpersonationContext( string username, string password, string domain = null )
        {
            if ( string.IsNullOrWhiteSpace( username ) ) throw new ArgumentNullException( "username" );

            Username = username;
            Password = password;
            // A null or blank domain falls back to this computer's host name, so LogonUser
            // resolves the user under the machine name.
            Domain = domain.IsNullOrWhiteSpace() ? Dns.GetHostName() : domain;

            Impersonate();
        }

        /// <summary>
        /// http://msdn.microsoft.com/en-us/library/system.security.principal.windowsidentity.impersonate%28v=vs.100%29.aspx
        /// </summary>
        [PermissionSet( SecurityAction.Demand, Name = "FullTrust" )]
        private void Impersonate()
        {
            // credentials will be stored here
            var token = IntPtr.Zero;

            // Any failure in this block, including the Win32Exception thrown below, reaches
            // callers as a SecurityException that names the domain and user and keeps the original
            // as its inner exception.
            try
            {
                // logon requesting an impersonation token
                bool success = LogonUser( Username, Domain, Password, LogOnTypeInteractive, LogOnProviderDefault, ref token );

                // if it didn't succeed, err
                if ( !success )
                {
                    // Read right after the failed call, because SetLastError on the import keeps
                    // the code for Marshal.GetLastWin32Error until another call overwrites it.
                    var errorCode = Marshal.GetLastWin32Error();
                    throw new Win32Exception( errorCode, string.Format( "LogonUser failed with error code : {0}", errorCode ) );
                }

                var identity = new WindowsIdentity( token );
                _impersonationContext = identity.Impersonate();

                // http://msdn.microsoft.com/en-us/library/system.security.principal.windowsprincipal%28v=vs.100%29.aspx
                Thread.CurrentPrincipal = new WindowsPrincipal( identity );

                // close the handle to the underlying unmanaged token
                if ( token != IntPtr.Zero )
                {
                    // The handle is closed only after WindowsIdentity has been built from it and
                    // impersonation has begun, because those steps need the token to be open.
                    CloseHandle( token );
                }

                ContextStack.Push( this );
            }
            catch ( Exception exception )
            {
                throw new SecurityException( string.Format( "An error occured while attempting to impersonate user: {0}\\{1}", Domain, Username ), exception );
            }
        }

        /// <summary>
        /// Order matters here: the stack is checked and popped, and the impersonation context is
        /// disposed to revert the thread. Only then is the current identity read, so the new
        /// principal reflects the reverted identity and not the impersonated one.
        /// </summary>
        private void UndoImpersonation()
        {
            if ( IsDisposed )
            {
                throw new ObjectDisposedException( GetType().Name, "Cannot call UndoImpersonation because the impersonation context has already been disposed." );
            }

            // Stack enumeration starts at the top, so this yields the latest context, or null on
            // an empty stack, and null then fails the reference check below.
            var top = ContextStack.FirstOrDefault();

            if ( !ReferenceEquals( this, top ) )
            {
                throw new InvalidOperationException( "Cannot undo impersonation because this instance is not at the top of the stack." );
            }

            ContextStack.Pop();

            _impersonationContext.Dispose();
            _impersonationContext = null;

            var identity = WindowsIdentity.GetCurrent();

            if ( identity == null )
            {
                throw new SecurityException( string.Format( "Failed to get an instance of {0} from {1}.GetCurrent()", typeof( WindowsIdentity ), typeof( WindowsIdentity ) ) );
            }

            Thread.CurrentPrincipal = new WindowsPrincipal( identity );
        }

        #region IDisposable Implementation
        public void Dispose()
        {
            Dispose( true );
        }

        [SecuritySafeCritical]
        protected virtual void Dispose( bool disposing )
        {
            // Only explicit disposal undoes impersonation, and a second Dispose finds IsDisposed
            // true and does nothing.
            if ( disposing && !IsDisposed )
            {
                UndoImpersonation();
            }
        }
        #endregion
    }
}
