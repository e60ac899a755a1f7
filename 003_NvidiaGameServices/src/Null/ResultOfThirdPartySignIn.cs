/*
 * An IResultOfThirdPartySignIn whose RegistrationData and SignedInAccount both throw
 * NotImplementedException on get and on set, so neither outcome of a third-party sign-in can be
 * read from it.
 */
using System;

namespace Nvidia.GameServices.Null
{
    public class ResultOfThirdPartySignIn : IResultOfThirdPartySignIn
    {
        #region IResultOfThirdPartySignIn Implementation
        public IThirdPartyRegistrationData RegistrationData
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

        public IAccount SignedInAccount
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }
        #endregion
    }
}
