/*
 * Exposes one read-only string setting, read from the configurator key of the same name with the
 * shared pattern. A null stored value gives null, KeyNotFoundException is rethrown, and other
 * failures become InvalidOperationException.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace NVIDIA.Settings.Properties
{
    /// <summary>
    /// Web service configurator interface
    /// </summary>
    public interface IWebService : INotifyPropertyChanged
    {
        /// <summary>
        /// No setter is declared, so consumers of IWebService can only read this key.
        /// </summary>
        string WebServiceEndPoint { get; }
    }

    internal sealed class SectionWebService : IWebService
    {
        // reference to the parent properties
        private readonly GFExperienceProperties _properties;

        internal SectionWebService(GFExperienceProperties properties)
        {
            _properties = properties;
        }

        public String WebServiceEndPoint
        {
            get
            {
                try
                {
                    String value;
                    if (_properties.TryGetProperty<String>("WebServiceEndPoint", out value))
                        return value;
                }
                catch (Exception ex)
                {
                    if (ex is KeyNotFoundException == true)
                        throw;
                    throw new InvalidOperationException("Failed to read value", ex);
                }
                // Returns null, not an empty string, when the key is unset.
                return default(String);
            }
        }

        /// <summary>
        /// The event is required by INotifyPropertyChanged, which IWebService extends.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        private void NotifyPropertyChanged(String info)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(info));
        }
    }
}
