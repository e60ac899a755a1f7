/*
 * Keeps a table of native-function delegates keyed by name, which callers fill with Set and read
 * with Load. Subclasses decide how the table is filled and what Initialize does.
 * ExecuteNativeMethod wraps a call that returns a ReturnCode: it logs any code other than
 * RETURN_CODE_OK and turns exceptions into RETURN_CODE_ERR.
 */
namespace NVIDIA.UpdateService.Backend
{
    using System;
    using System.Collections.Generic;
    using System.Reflection;
    using log4net;

    /// <summary>
    /// This class will marshal the APIs into .NET function pointers. So, it should just be initialized ONCE when the all C++ function was ready to call.
    /// </summary>
    public abstract class NativeMethodAccessor
    {
        /// <summary>
        /// Keys must equal the delegate type names for Load&lt;T&gt;() to find them when no
        /// signature is given.
        /// </summary>
        protected readonly IDictionary<string, Delegate> MethodDict = new Dictionary<string, Delegate>();

        protected static readonly ILog Logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public virtual void Set(string name, Delegate delegateFunction)
        {
            if (string.IsNullOrWhiteSpace(name))
            {
                throw new ArgumentNullException("name", "Name argument should not be null");
            }
            if (delegateFunction == null)
            {
                throw new ArgumentNullException("delegateFunction", "Delegate function argument should not be null");
            }

            // Uses indexer assignment, so a second Set with the same name replaces the first
            // delegate.
            MethodDict[name] = delegateFunction;
        }

        public virtual T Load<T>(string signature = null)
        {
            // Defaults to the name of the delegate type T.
            var name = signature ?? typeof(T).Name;
            if (string.IsNullOrWhiteSpace(name))
            {
                throw new ArgumentNullException("signature", "Name argument should not be null");
            }

            Delegate outMethod = null;
            var ret = MethodDict.TryGetValue(name, out outMethod);

            if (ret && outMethod != null)
            {
                // Delegates are not IConvertible, so this returns the stored object only when its
                // runtime type is exactly T, and otherwise throws InvalidCastException.
                return (T)Convert.ChangeType(outMethod, typeof(T));
            }

            throw new EntryPointNotFoundException(string.Format("Native function is not avaiable : {0}", name));
        }

        /// <summary>
        /// Executes the native method.
        /// </summary>
        /// <exception cref="System.ArgumentNullException">action - Function to be executed should not be null</exception>
        internal static ReturnCode ExecuteNativeMethod(Func<ReturnCode> action, ILog logger = null)
        {
            var localLogger = logger ?? Logger;
            if (action == null)
            {
                throw new ArgumentNullException("action", @"Function to be executed should not be null");
            }

            try
            {
                var ret = action();
                if (ret != ReturnCode.RETURN_CODE_OK)
                {
                    localLogger.ErrorFormat("{0} : {1}", action.Method.Name, ret);
                }

                return ret;
            }
            catch (Exception e)
            {
                // Exceptions are logged with their message only and are not rethrown; the caller
                // receives RETURN_CODE_ERR instead.
                localLogger.FatalFormat(@"Unexpected exception occured while executing method {0} : {1}", action.Method.Name, e.Message);
            }

            return ReturnCode.RETURN_CODE_ERR;
        }

        public virtual void Initialize()
        {
            Logger.InfoFormat(@"Base Initialization");
        }
    }
}
