using System;

namespace Nvidia.GameServices.Null
{
    /// <summary>
    /// Account whose Id throws NotImplementedException on both get and set.
    /// </summary>
    public partial class Account : IAccount
    {
        #region IAccount Implementation
        public long Id
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }
        #endregion
    }
}
