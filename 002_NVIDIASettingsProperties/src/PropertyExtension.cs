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
            var comConfigurator = configurator as Configurator;

            if (comConfigurator == null)
                throw new ArgumentException("Must implement Configurator", "configurator");

            // Reusing the stored instance means every caller shares the same section objects and
            // their PropertyChanged subscribers; only the first call creates and stores one.
            var toReturn = comConfigurator.PropertyCollection.Where(x => x is IGFExperienceProperties).FirstOrDefault();
            
            if (toReturn != null)
                return toReturn as IGFExperienceProperties;

            var properties = new GFExperienceProperties(comConfigurator);
            comConfigurator.PropertyCollection.Add(properties);

            return properties;
        }
    }
}
