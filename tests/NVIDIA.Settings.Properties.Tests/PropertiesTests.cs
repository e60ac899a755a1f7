/*
 * xUnit tests of the settings properties that a Configurator reads from a temporary file of
 * name=value lines. They check that GetProperties returns one cached object whose sections convert
 * stored text to typed values, with empty text read as null. They also check that setters raise
 * PropertyChanged and write the file, that bad text or unknown names throw on read, and that only
 * a Configurator instance is accepted.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using NVIDIA.Settings;
using NVIDIA.Settings.Properties;
using Xunit;

namespace NVIDIA.Settings.Properties.Tests
{
    public class PropertiesTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance of the class for each test, so each test gets its own empty
        /// temp file, which Dispose deletes.
        /// </summary>
        private readonly string _file = Path.GetTempFileName();

        private Configurator Open(params string[] lines)
        {
            File.WriteAllLines(_file, lines);
            return new Configurator(_file);
        }

        public void Dispose()
        {
            File.Delete(_file);
        }

        [Fact]
        public void SectionsReadConvertWriteAndNotify()
        {
            var configurator = Open("AutoDownloadDriverUpdates=True", "Internal3=42", "GridServerUrl=", "IsBeta=False");
            var properties = configurator.GetProperties();

            Assert.Same(properties, configurator.GetProperties());
            Assert.True(properties.Backend.AutoDownloadDriverUpdates);
            Assert.Equal(42, ((GFExperienceProperties)properties).InternalTest.Internal3);
            Assert.Null(properties.Grid.GridServerUrl);
            Assert.False(properties.General.IsBeta);

            var changed = new List<string>();
            properties.Backend.PropertyChanged += (sender, args) => changed.Add(args.PropertyName);
            properties.Backend.AutoDownloadDriverUpdates = false;
            // Setting the same value again still raises the event, as the two-entry list below
            // asserts. A fresh Configurator on the same file then reads the new value back, which
            // shows the setter wrote the file.
            properties.Backend.AutoDownloadDriverUpdates = false;

            Assert.Equal(new[] { "AutoDownloadDriverUpdates", "AutoDownloadDriverUpdates" }, changed);
            Assert.False(new Configurator(_file).GetProperties().Backend.AutoDownloadDriverUpdates);
        }

        [Fact]
        public void VersionReadsOnlyWhenStoredAsVersion()
        {
            var general = Open("PreviousInstallationVersion=2.1").GetProperties().General;

            Assert.Throws<InvalidOperationException>(() => general.PreviousInstallationVersion);
            general.PreviousInstallationVersion = new Version(3, 2);
            Assert.Equal(new Version(3, 2), general.PreviousInstallationVersion);
        }

        [Fact]
        public void BadValuesAndUnknownNamesSurfaceToTheCaller()
        {
            var properties = Open("AutoDownloadDriverUpdates=yes", "Internal4=0").GetProperties();
            var internalTest = ((GFExperienceProperties)properties).InternalTest;

            Assert.Throws<InvalidOperationException>(() => properties.Backend.AutoDownloadDriverUpdates);
            Assert.Throws<KeyNotFoundException>(() => internalTest.InternalWithNoProvider);

            var raised = false;
            internalTest.PropertyChanged += (sender, args) => raised = true;
            // Assigning the property whose read threw KeyNotFoundException raises no event and
            // leaves the file without that name.
            internalTest.InternalWithNoProvider = 1.5;
            Assert.False(raised);
            Assert.DoesNotContain("InternalWithNoProvider", File.ReadAllText(_file));
        }

        [Fact]
        public void OnlyAConfiguratorIsAccepted()
        {
            // Calling on a null reference gives ArgumentNullException rather than
            // NullReferenceException, so GetProperties is an extension method. OtherConfigurator
            // compiles with no members, so IConfigurator declares none.
            Assert.Throws<ArgumentNullException>(() => ((IConfigurator)null).GetProperties());
            Assert.Throws<ArgumentException>(() => new OtherConfigurator().GetProperties());
        }

        private class OtherConfigurator : IConfigurator
        {
        }
    }
}
