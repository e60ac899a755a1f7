/*
 * Maps four boolean update and notification settings onto configurator keys with the same names.
 * Each getter reads through the parent's TryGetProperty and returns false when the key holds null.
 * It rethrows KeyNotFoundException unchanged and wraps any other failure in
 * InvalidOperationException. Each setter writes through TrySetProperty and raises PropertyChanged,
 * with the C# property name, only when the write reports success.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace NVIDIA.Settings.Properties
{
    /// <summary>
    /// Backend configurator interface
    /// </summary>
    public interface IBackend : INotifyPropertyChanged
    {
        bool AutoDownloadDriverUpdates { get; set; }
        bool UpdateIncludesGraphicsDriver { get; set; }
        bool UpdateIncludesBeta { get; set; }
        bool DisplayEnabledUpdatesNotifyBalloon { get; set; }
    }
    
    internal sealed class SectionBackend : IBackend
    {
        // reference to the parent properties
        private readonly GFExperienceProperties _properties;
        
        internal SectionBackend(GFExperienceProperties properties)
        {
            _properties = properties;
        }

        /// <summary>
        /// The string appears twice, as the configurator key and as the event's property name;
        /// bindings listen for the C# property name, so both must stay equal to it.
        /// </summary>
        public bool AutoDownloadDriverUpdates
        {
            get
            {
                try
                {
                    bool value;
                    // Stored values go through Convert.ChangeType, so a string "True" reads as
                    // true, while "yes" throws FormatException and surfaces as
                    // InvalidOperationException.
                    if (_properties.TryGetProperty<bool>("AutoDownloadDriverUpdates", out value))
                        return value;
                }
                catch (Exception ex)
                {
                    // KeyNotFoundException passes through unwrapped, letting a caller catch an
                    // unknown key separately from a value that failed to read or convert.
                    if (ex is KeyNotFoundException == true)
                        throw;
                    throw new InvalidOperationException("Failed to read value", ex);
                }
                return default(bool);
            }
            set
            {
                // A failed write is silent, with no exception and no event. A successful write
                // raises the event even if the value did not change, since nothing compares it
                // with the old one.
                if (_properties.TrySetProperty("AutoDownloadDriverUpdates", value) == true)
                    NotifyPropertyChanged("AutoDownloadDriverUpdates");
            }
        }
            
        public bool UpdateIncludesGraphicsDriver
        {
            get
            {
                try
                {
                    bool value;
                    if (_properties.TryGetProperty<bool>("UpdateIncludesGraphicsDriver", out value))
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
                if (_properties.TrySetProperty("UpdateIncludesGraphicsDriver", value) == true)
                    NotifyPropertyChanged("UpdateIncludesGraphicsDriver");
            }
        }
        
        public bool UpdateIncludesBeta
        {
            get
            {
                try
                {
                    bool value;
                    if (_properties.TryGetProperty<bool>("UpdateIncludesBeta", out value))
                        return value;
                }
                catch ( Exception ex)
                {
                    if (ex is KeyNotFoundException == true)
                        throw;
                    throw new InvalidOperationException("Failed to read value", ex);
                }
                return default(bool);
            }
            set
            {
                if (_properties.TrySetProperty("UpdateIncludesBeta", value) == true)
                    NotifyPropertyChanged("UpdateIncludesBeta");
            }
        }
        
        public bool DisplayEnabledUpdatesNotifyBalloon
        {
            get
            {
                try
                {
                    bool value;
                    if (_properties.TryGetProperty<bool>("DisplayEnabledUpdatesNotifyBalloon", out value))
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
                if (_properties.TrySetProperty("DisplayEnabledUpdatesNotifyBalloon", value) == true)
                    NotifyPropertyChanged("DisplayEnabledUpdatesNotifyBalloon");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// The handler is checked for null so that setting a property with no subscribers does not
        /// throw; the sender is this section, not the parent.
        /// </summary>
        private void NotifyPropertyChanged(String info)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(info));
        }
    }
}
