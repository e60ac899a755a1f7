/*
 * Gives code that expects IAuthenticationData and IValidatableData an instance that refuses use:
 * touching any of its credential properties fails at once instead of yielding empty values.
 */
using System;

namespace Nvidia.GameServices.Null
{
    /// <summary>
    /// Authentication data whose four members all throw NotImplementedException on both get and
    /// set.
    /// </summary>
    public partial class AuthenticationData : IAuthenticationData, IValidatableData
    {
        #region IAuthenticationData Implementation
        /// <summary>
        /// Even reading throws, so any code that merely inspects these properties, such as a
        /// reflection-based serializer, fails on this type.
        /// </summary>
        public string Email
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

        public string Password
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

        public long UserId
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

        public string UserToken
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }
        #endregion
    }
}
