/*
 * An IDataValidator with three Validate overloads: one for a whole object, one for a field picked
 * by expression and one for a field picked by name. All three throw NotImplementedException and
 * never answer true or false.
 */
using System;
using System.Linq.Expressions;
using Nvidia.GameServices.Validation;

namespace Nvidia.GameServices.Null
{
    public class DataValidator : IDataValidator
    {
        #region IDataValidator Implementation
        public bool Validate( IValidatableData data )
        {
            throw new NotImplementedException();
        }

        public bool Validate<T>( IValidatableData data, Expression<Func<T>> dataFieldExpression )
        {
            throw new NotImplementedException();
        }

        public bool Validate( IValidatableData data, string dataFieldName )
        {
            throw new NotImplementedException();
        }
        #endregion
    }
}
