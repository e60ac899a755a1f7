/*
 * Exposes five test settings of mixed types (string, bool, int, double) through the same read and
 * write pattern as the public sections, but only inside the assembly. The parent holds it in an
 * internal property, and the class implements no public section interface. A getter returns the
 * type's default when the key holds null; a setter raises PropertyChanged only after a successful
 * write.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace NVIDIA.Settings.Properties
{
    /// <summary>
    /// Internal test section
    /// </summary>
    internal sealed class SectionInternalTest : INotifyPropertyChanged
    {
        // reference to the parent properties
        private readonly GFExperienceProperties _properties;

        internal SectionInternalTest(GFExperienceProperties properties)
        {
            _properties = properties;
        }

        public string Internal1
        {
            get
            {
                try
                {
                    string value;
                    // A key holding null reads as null here rather than throwing.
                    if (_properties.TryGetProperty<string>("Internal1", out value))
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
                if (_properties.TrySetProperty("Internal1", value) == true)
                    NotifyPropertyChanged("Internal1");
            }
        }

        public bool Internal2
        {
            get
            {
                try
                {
                    bool value;
                    if (_properties.TryGetProperty<bool>("Internal2", out value))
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
                if (_properties.TrySetProperty("Internal2", value) == true)
                    NotifyPropertyChanged("Internal2");
            }
        }

        public int Internal3
        {
            get
            {
                try
                {
                    int value;
                    // Convert.ChangeType to int rounds a stored double to the nearest even integer
                    // at the midpoint, so 2.5 reads as 2 and 3.5 as 4. A value outside the Int32
                    // range throws OverflowException, which surfaces as InvalidOperationException.
                    if (_properties.TryGetProperty<int>("Internal3", out value))
                        return value;
                }
                catch (Exception ex)
                {
                    if (ex is KeyNotFoundException == true)
                        throw;
                    throw new InvalidOperationException("Failed to read value", ex);
                }
                // An absent value reads as 0, which cannot be told apart from a stored 0.
                return default(int);
            }
            set
            {
                if (_properties.TrySetProperty("Internal3", value) == true)
                    NotifyPropertyChanged("Internal3");
            }
        }

        public double Internal4
        {
            get
            {
                try
                {
                    double value;
                    // A stored int or numeric string converts to double, so 3 reads as 3.0 and
                    // "1.5" reads as 1.5 under the current culture.
                    if (_properties.TryGetProperty<double>("Internal4", out value))
                        return value;
                }
                catch (Exception ex)
                {
                    if (ex is KeyNotFoundException == true)
                        throw;
                    throw new InvalidOperationException("Failed to read value", ex);
                }
                return default(double);
            }
            set
            {
                if (_properties.TrySetProperty("Internal4", value) == true)
                    NotifyPropertyChanged("Internal4");
            }
        }

        public double InternalWithNoProvider
        {
            get
            {
                try
                {
                    double value;
                    // Which exception arrives here depends on how the configurator's GetValue
                    // treats this key; only KeyNotFoundException is passed through unwrapped.
                    if (_properties.TryGetProperty<double>("InternalWithNoProvider", out value))
                        return value;
                }
                catch (Exception ex)
                {
                    if (ex is KeyNotFoundException == true)
                        throw;
                    throw new InvalidOperationException("Failed to read value", ex);
                }
                return default(double);
            }
            set
            {
                // If SetValue throws for this key, TrySetProperty returns false and the setter
                // quietly does nothing.
                if (_properties.TrySetProperty("InternalWithNoProvider", value) == true)
                    NotifyPropertyChanged("InternalWithNoProvider");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// The sender is this section instance; listeners attach to it through the parent's
        /// InternalTest property.
        /// </summary>
        private void NotifyPropertyChanged(String info)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(info));
        }
    }
}
