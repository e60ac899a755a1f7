/*
 * Maps the general settings (notification flags, first-run and beta flags, a previous installation
 * version and several paths) onto configurator keys named after each property. All getters follow
 * one pattern: a null stored value yields the type's default (false or null), KeyNotFoundException
 * is rethrown, and any other read or conversion failure becomes InvalidOperationException with the
 * cause as InnerException. Setters raise PropertyChanged only after TrySetProperty succeeds.
 * IsBeta and LauncherExecutable have getters only, so they can be read here but never written.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace NVIDIA.Settings.Properties
{
    public interface IGeneral : INotifyPropertyChanged
    {
        bool DisplayPopupNotifications { get; set; }
        bool DisplayDriverBillboards { get; set; }
        bool IsBetaSelfUpdateEnabled { get; set; }
        bool IsClientExecutedBefore { get; set; }
        /// <summary>
        /// Version is a class, so an absent value reads as null rather than as a zero version.
        /// </summary>
        Version PreviousInstallationVersion { get; set; }
        string AppCollectorAddAppPath { get; set; }
        string AppCollectorBoxArtPath { get; set; }
        /// <summary>
        /// These two are declared without setters, so IGeneral consumers cannot write these keys.
        /// </summary>
        bool IsBeta { get; }
        string LauncherExecutable { get; }
    }

    /// <summary>
    /// Holds no values itself; every access goes to the configurator, so two reads can differ if
    /// the stored value changes between them.
    /// </summary>
    internal sealed class SectionGeneral : IGeneral
    {
        // reference to the parent properties
        private readonly GFExperienceProperties _properties;

        internal SectionGeneral(GFExperienceProperties properties)
        {
            _properties = properties;
        }

        /// <summary>
        /// The key string and the event name both equal the property name; a typo in either one
        /// reads the wrong key or notifies a name no binding listens for.
        /// </summary>
        public bool DisplayPopupNotifications
        {
            get
            {
                try
                {
                    bool value;
                    // A stored bool or the string "True" both convert, and a numeric 0 or 1
                    // converts to false or true through Convert.ChangeType.
                    if (_properties.TryGetProperty<bool>("DisplayPopupNotifications", out value))
                        return value;
                }
                catch (Exception ex)
                {
                    // Testing the type with "is" inside one catch keeps KeyNotFoundException from
                    // being wrapped, while every other exception type gets wrapped.
                    if( ex is KeyNotFoundException == true )
                        throw;
                    throw new InvalidOperationException("Failed to read value", ex);
                }
                return default(bool);
            }
            set
            {
                // Success here means only that SetValue did not throw; the event fires then,
                // whether or not the value actually differed.
                if (_properties.TrySetProperty("DisplayPopupNotifications", value) == true)
                    NotifyPropertyChanged("DisplayPopupNotifications");
            }
        }

        public bool DisplayDriverBillboards
        {
            get
            {
                try
                {
                    bool value;
                    if (_properties.TryGetProperty<bool>("DisplayDriverBillboards", out value))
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
                if (_properties.TrySetProperty("DisplayDriverBillboards", value) == true)
                    NotifyPropertyChanged("DisplayDriverBillboards");
            }
        }

        public bool IsBetaSelfUpdateEnabled
        {
            get
            {
                try
                {
                    bool value;
                    if (_properties.TryGetProperty<bool>("IsBetaSelfUpdateEnabled", out value))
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
                if (_properties.TrySetProperty("IsBetaSelfUpdateEnabled", value) == true)
                    NotifyPropertyChanged("IsBetaSelfUpdateEnabled");
            }
        }

        /// <summary>
        /// As with the other flags, an unset key reads as false, so a stored false cannot be told
        /// apart from an absent value through this property.
        /// </summary>
        public bool IsClientExecutedBefore
        {
            get
            {
                try
                {
                    bool value;
                    if (_properties.TryGetProperty<bool>("IsClientExecutedBefore", out value))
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
                if (_properties.TrySetProperty("IsClientExecutedBefore", value) == true)
                    NotifyPropertyChanged("IsClientExecutedBefore");
            }
        }

        public Version PreviousInstallationVersion
        {
            get
            {
                try
                {
                    Version value;
                    // Version does not implement IConvertible, so Convert.ChangeType returns a
                    // stored Version object as is but throws InvalidCastException for any other
                    // stored type, such as the string "1.2.3"; that surfaces here as
                    // InvalidOperationException.
                    if (_properties.TryGetProperty<Version>("PreviousInstallationVersion", out value))
                        return value;
                }
                catch (Exception ex)
                {
                    if (ex is KeyNotFoundException == true)
                        throw;
                    throw new InvalidOperationException("Failed to read value", ex);
                }
                // Reached only when the key holds null, giving null.
                return default(Version);
            }
            set
            {
                if (_properties.TrySetProperty("PreviousInstallationVersion", value) == true)
                    NotifyPropertyChanged("PreviousInstallationVersion");
            }
        }

        public string AppCollectorAddAppPath
        {
            get
            {
                try
                {
                    string value;
                    // A stored non-string value, such as the number 42, converts to its text "42"
                    // through Convert.ChangeType rather than failing.
                    if (_properties.TryGetProperty<string>("AppCollectorAddAppPath", out value))
                        return value;
                }
                catch (Exception ex)
                {
                    if (ex is KeyNotFoundException == true)
                        throw;
                    throw new InvalidOperationException("Failed to read value", ex);
                }
                // An absent path reads as null, not as an empty string.
                return default(string);
            }
            set
            {
                if (_properties.TrySetProperty("AppCollectorAddAppPath", value) == true)
                    NotifyPropertyChanged("AppCollectorAddAppPath");
            }
        }

        public string AppCollectorBoxArtPath
        {
            get
            {
                try
                {
                    string value;
                    if (_properties.TryGetProperty<string>("AppCollectorBoxArtPath", out value))
                        return value;
                }
                catch (Exception ex)
                {
                    if (ex is KeyNotFoundException == true)
                        throw;
                    throw new InvalidOperationException("Failed to read value", ex);
                }
                return default(string);
            }
            set
            {
                if (_properties.TrySetProperty("AppCollectorBoxArtPath", value) == true)
                    NotifyPropertyChanged("AppCollectorBoxArtPath");
            }
        }

        public bool IsBeta
        {
            get
            {
                try
                {
                    bool value;
                    // Without a setter, this key is never written through this class; a missing
                    // value reads as false.
                    if (_properties.TryGetProperty<bool>("IsBeta", out value))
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
        }

        public string LauncherExecutable
        {
            get
            {
                try
                {
                    string value;
                    // Returns null when the key holds null, so callers must null-check the result.
                    if (_properties.TryGetProperty<string>("LauncherExecutable", out value))
                        return value;
                }
                catch (Exception ex)
                {
                    if (ex is KeyNotFoundException == true)
                        throw;
                    throw new InvalidOperationException("Failed to read value", ex);
                }
                return default(string);
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Each section has its own event, so listeners must subscribe to the IGeneral instance
        /// itself to hear these names.
        /// </summary>
        private void NotifyPropertyChanged(String info)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(info));
        }
    }
}
