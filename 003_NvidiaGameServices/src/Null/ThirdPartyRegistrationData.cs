using System;
using System.Linq.Expressions;
using Nvidia.GameServices.Validation;

namespace Nvidia.GameServices.Null
{
    /// <summary>
    /// Third-party registration data whose five members all throw NotImplementedException on both
    /// get and set, the common DateOfBirth, DisplayName and Email included.
    /// </summary>
    public class ThirdPartyRegistrationData : IThirdPartyRegistrationData
    {
        #region IThirdPartyRegistrationData Implementation
        public int AuthenticationTypeId
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

        public string ThirdPartyId
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

        public DateTimeOffset? DateOfBirth
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

        public string DisplayName
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

        public string Email
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }
        #endregion
    }
}
