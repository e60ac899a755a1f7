using System;
using System.Linq.Expressions;

namespace Nvidia.GameServices
{
    /// <summary>
    ///     <para>
    ///         Validates a data class against its decorated validation annotations and reports any problems.
    ///     </para>
    /// </summary>
    public interface IDataValidator
    {
        /// <summary>
        ///     <para>
        ///         Validates a data class against its validation annotations
        ///         applied to its data members.
        ///     </para>
        /// </summary>
        /// <returns>
        ///     <c>true</c>, if it was successful. Otherwise <c>false</c>.
        ///     </returns>
        /// <param name='data'>
        ///     Data.
        ///     </param>
        bool Validate(IValidatableData data);

        /// <summary>
        ///     <para>
        ///         Validates a data class against its validation annotations
        ///         applied to the specified data field.
        ///     </para>
        /// </summary>
        /// <returns>
        ///     <c>true</c>, if it was successful. Otherwise <c>false</c>.
        ///     </returns>
        /// <param name='data'>
        ///     <para>
        ///         The data sub-class containing the field to test for validation.
        ///         This does not have to be the same sub-class of the lambda expression.
        ///     </para>
        /// </param>
        /// <typeparam name='T'>
        ///     <para>
        ///         The type of the lambda expression value to be tested.
        ///     </para>
        /// </typeparam>
        /// <param name='dataFieldExpression'>
        ///     <para>
        ///         The lambda expression may be a class accessor (i.e. "() => _registrationData")
        ///         or a property accessor (i.e. "() => _registrationData.Email").
        ///     </para>
        /// </param>
        bool Validate<T>(IValidatableData data, Expression<Func<T>> dataFieldExpression);

        /// <summary>
        ///     <para>
        ///         Validates a data class against its validation annotations
        ///         applied to the specified data field.
        ///     </para>
        /// </summary>
        /// <returns>
        ///     <c>true</c>, if it was successful. Otherwise <c>false</c>.
        ///     </returns>
        /// <param name='data'>
        ///     <para>
        ///         The data sub-class containing the field to test for validation.
        ///         This does not have to be the same sub-class of the lambda expression.
        ///     </para>
        /// </param>
        /// <param name='dataFieldName'>
        ///     <para>
        ///         Provide the name of the data field when validating a property within a data class.
        ///         Example:
        ///     </para>
        ///     <para>
        ///         ---- <see cref="IRegistrationData.Email" /> ----
        ///     </para>
        ///     <para>
        ///         ---- "Email" ----.
        ///     </para>
        /// </param>
        bool Validate(IValidatableData data, string dataFieldName);
    }
}
