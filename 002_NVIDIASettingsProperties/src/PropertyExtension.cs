using System;
using System.Linq;

namespace NVIDIA.Settings.Properties
{
    /// <summary>
    /// Provides the access points to our configurator
    /// </summary>
    public static class PropertyExtension
    {
        /// <summary>
        /// Extension method to get all of our helper properties for an IConfigurator instance
        /// </summary>
        public static IGFExperienceProperties GetProperties(this IConfigurator configurator)
        {
            if (configurator == null)
                throw new ArgumentNullException("configurator");

            // Only the concrete Configurator exposes PropertyCollection, so other IConfigurator
            // implementations are rejected.
            var concreteConfigurator = configurator as Configurator;

            if (concreteConfigurator == null)
                throw new ArgumentException("Must implement Configurator", "configurator");

            // Reusing the stored instance means every caller shares the same section objects and
            // their PropertyChanged subscribers; only the first call creates and stores one.
            var toReturn = concreteConfigurator.PropertyCollection.OfType<IGFExperienceProperties>().FirstOrDefault();
            
            if (toReturn != null)
                return toReturn;

            var properties = new GFExperienceProperties(concreteConfigurator);
            concreteConfigurator.PropertyCollection.Add(properties);

            return properties;
        }
    }
}
