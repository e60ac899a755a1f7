/*
 * Lists an object's public instance properties, inherited ones included, through the static Get
 * factory.
 */
using System.Collections.Generic;
using System.Reflection;

namespace Yeast.Reflection
{
    /// <summary>
    /// The public instance properties of an object's type.
    /// </summary>
    public class Reflector
    {
        private Reflector(object target)
        {
            // Uses the runtime type, so an object passed as its base type still lists its own
            // type's properties; a null target throws.
            Properties = target.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance);
        }

        public static Reflector Get(object target)
        {
            return new Reflector(target);
        }

        public IEnumerable<PropertyInfo> Properties { get; private set; }
    }
}
