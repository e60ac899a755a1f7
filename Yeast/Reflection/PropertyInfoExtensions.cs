using System;
using System.Reflection;

namespace Yeast.Reflection
{
    public static class PropertyInfoExtensions
    {
        /// <summary>
        /// The property's attribute of type T, or null when it has none.
        /// </summary>
        public static T GetAttribute<T>(this PropertyInfo property) where T : Attribute
        {
            return (T)Attribute.GetCustomAttribute(property, typeof(T));
        }
    }
}
