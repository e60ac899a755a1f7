/*
 * Exposes configurator settings as typed sections. The constructor builds each section with a
 * back-reference to this object, and every section property reads and writes through
 * TryGetProperty and TrySetProperty, which pass a string key to the shared Configurator. The
 * GetProperties extension stores one instance in the configurator's PropertyCollection and returns
 * that same instance on later calls.
 */
using System;

namespace NVIDIA.Settings.Properties
{
    public interface IGFExperienceProperties
    {
        IBackend Backend { get; }
        IGeneral General { get; }
        IWebService WebService { get; }
        IGrid Grid { get; }
    }

    internal sealed class GFExperienceProperties : IGFExperienceProperties
    {
        // reference to the configurator
        private readonly Configurator _configurator;

        internal GFExperienceProperties(Configurator configurator)
        {
            _configurator = configurator;

            Backend = new SectionBackend(this);
            General = new SectionGeneral(this);
            WebService = new SectionWebService(this);
            Grid = new SectionGrid(this);

            InternalTest = new SectionInternalTest(this);
        }

        internal void NotifyFailure(string propertyName, object value)
        {
        }  

        /// <summary>
        /// Any exception from SetValue is swallowed and reported as false, so callers learn only
        /// that the write failed, not why.
        /// </summary>
        internal bool TrySetProperty(string propertyName, object value)
        {
            try
            {
                _configurator.SetValue(propertyName, value); 
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns false with default(T) when GetValue yields null. Exceptions from GetValue itself
        /// propagate, and a failed conversion sets value to default and then rethrows.
        /// </summary>
        internal bool TryGetProperty<T>(string propertyName, out T value)
        {
            object valueObject = _configurator.GetValue(propertyName);

            if( valueObject == null ) {
                value = default(T);
                return false;
            }

            try
            {
                value = (T)Convert.ChangeType( valueObject, typeof(T) );
            }
            catch
            {
                value = default(T);
                throw;
            }

            return true;

        }

        // properties
        public IBackend Backend { get; private set; }
        public IGeneral General { get; private set; }
        public IWebService WebService { get; private set; }
        public IGrid Grid { get; private set; }

        internal SectionInternalTest InternalTest { get; private set; }
    }
}
