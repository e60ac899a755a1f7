/*
 * Maps one enable flag and three string settings onto configurator keys named after each property.
 * Getters return false or null when the key holds null, rethrow KeyNotFoundException, and wrap
 * other failures in InvalidOperationException. Setters raise PropertyChanged only when
 * TrySetProperty succeeds.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace NVIDIA.Settings.Properties
{
    /// <summary>
    /// Grid configurator interface
    /// </summary>
    public interface IGrid : INotifyPropertyChanged
    {
        bool IsGridEnabled { get; set; }
        String GridServerUrl { get; set; }
        String AuthServerUrl { get; set; }
        String AuthProtocol { get; set; }
    }

    /// <summary>
    /// Stores no values; each access goes to the configurator through the parent, so results
    /// reflect the configurator at the time of the call.
    /// </summary>
    internal sealed class SectionGrid : IGrid
    {
        // reference to the parent properties
        private readonly GFExperienceProperties _properties;

        internal SectionGrid(GFExperienceProperties properties)
        {
            _properties = properties;
        }

        public bool IsGridEnabled
        {
            get
            {
                try
                {
                    bool value;
                    // A stored 1 or the string "True" both read as true via Convert.ChangeType; a
                    // string such as "on" throws FormatException, which becomes
                    // InvalidOperationException below.
                    if (_properties.TryGetProperty<bool>("IsGridEnabled", out value))
                        return value;
                }
                catch (Exception ex)
                {
                    if (ex is KeyNotFoundException == true)
                        throw;
                    throw new InvalidOperationException("Failed to read value", ex);
                }
                return default(bool);
            }
            set
            {
                // A failed write produces neither an exception nor an event, so a caller that
                // needs to know must read the value back.
                if (_properties.TrySetProperty("IsGridEnabled", value) == true)
                    NotifyPropertyChanged("IsGridEnabled");
            }
        }

        public String GridServerUrl
        {
            get
            {
                try
                {
                    String value;
                    // Converting to String succeeds for any stored IConvertible, so a number comes
                    // back as its text; no URL format is checked.
                    if (_properties.TryGetProperty<String>("GridServerUrl", out value))
                        return value;
                }
                catch (Exception ex)
                {
                    if (ex is KeyNotFoundException == true)
                        throw;
                    throw new InvalidOperationException("Failed to read value", ex);
                }
                // A null stored value yields null, not an empty string.
                return default(String);
            }
            set
            {
                if (_properties.TrySetProperty("GridServerUrl", value) == true)
                    NotifyPropertyChanged("GridServerUrl");
            }
        }

        public String AuthServerUrl
        {
            get
            {
                try
                {
                    String value;
                    if (_properties.TryGetProperty<String>("AuthServerUrl", out value))
                        return value;
                }
                catch (Exception ex)
                {
                    if (ex is KeyNotFoundException == true)
                        throw;
                    throw new InvalidOperationException("Failed to read value", ex);
                }
                return default(String);
            }
            set
            {
                // No validation happens here; any string, including null, is handed to SetValue.
                if (_properties.TrySetProperty("AuthServerUrl", value) == true)
                    NotifyPropertyChanged("AuthServerUrl");
            }
        }

        public String AuthProtocol
        {
            get
            {
                try
                {
                    String value;
                    if (_properties.TryGetProperty<String>("AuthProtocol", out value))
                        return value;
                }
                catch (Exception ex)
                {
                    if (ex is KeyNotFoundException == true)
                        throw;
                    throw new InvalidOperationException("Failed to read value", ex);
                }
                return default(String);
            }
            set
            {
                // The event name matches both the key and the property name, which is what
                // bindings listen for.
                if (_properties.TrySetProperty("AuthProtocol", value) == true)
                    NotifyPropertyChanged("AuthProtocol");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// The null check avoids a NullReferenceException when nothing has subscribed.
        /// </summary>
        private void NotifyPropertyChanged(String info)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(info));
        }
    }
}
