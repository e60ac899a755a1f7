/*
 * An IRegistrationData that adds Password to the common registration fields, and every accessor
 * throws NotImplementedException on get and on set.
 */
using System;
using Nvidia.GameServices.Validation;

namespace Nvidia.GameServices.Null
{
    public class RegistrationData : IRegistrationData
    {
        /// <summary>
        /// Throws on read and on write, so no password can be set or retrieved through this type.
        /// </summary>
        public string Password
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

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

        /// <summary>
        /// Throws and does not convert, so any code that turns registration data into
        /// authentication data fails here.
        /// </summary>
        public IAuthenticationData ToAuthenticationData()
        {
            throw new NotImplementedException();
        }
    }
}
