/*
 * An ICommonRegistrationData that can be built and passed along, but every property accessor
 * throws NotImplementedException on get and on set, so no code may read or assign DateOfBirth,
 * DisplayName or Email on it.
 */
using System;
using System.Linq.Expressions;
using Nvidia.GameServices.Validation;

namespace Nvidia.GameServices.Null
{
    public class CommonRegistrationData : ICommonRegistrationData
    {
        #region ICommonRegistrationData Implementation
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
