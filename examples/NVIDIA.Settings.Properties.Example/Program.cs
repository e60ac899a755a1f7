/*
 * Shows reading and writing settings through a Configurator. It copies the shipped settings.ini to
 * the temp folder, prints some values, and changes one setting. It then reopens the copy to print
 * the value read back from the file.
 */
using System;
using System.IO;
using NVIDIA.Settings;
using NVIDIA.Settings.Properties;

namespace NVIDIA.Settings.Properties.Example
{
    internal static class Program
    {
        private static void Main()
        {
            var shipped = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "settings.ini");
            var copy = Path.Combine(Path.GetTempPath(), "settings-example.ini");
            // The copy keeps SetValue's write-back away from the shipped file; true overwrites a
            // copy left by an earlier run.
            File.Copy(shipped, copy, true);

            var properties = new Configurator(copy).GetProperties();
            Console.WriteLine("Backend.AutoDownloadDriverUpdates = {0}", properties.Backend.AutoDownloadDriverUpdates);
            Console.WriteLine("Backend.UpdateIncludesBeta = {0}", properties.Backend.UpdateIncludesBeta);
            Console.WriteLine("General.DisplayPopupNotifications = {0}", properties.General.DisplayPopupNotifications);
            Console.WriteLine("WebService.WebServiceEndPoint = {0}", properties.WebService.WebServiceEndPoint);
            Console.WriteLine("Grid.IsGridEnabled = {0}", properties.Grid.IsGridEnabled);

            properties.Backend.PropertyChanged += (sender, args) => Console.WriteLine("PropertyChanged: {0}", args.PropertyName);
            properties.Backend.UpdateIncludesBeta = true;

            // A new Configurator reads the file again, so this shows only the value that was
            // written back.
            var reopened = new Configurator(copy).GetProperties();
            Console.WriteLine("Reopened Backend.UpdateIncludesBeta = {0}", reopened.Backend.UpdateIncludesBeta);
            File.Delete(copy);
        }
    }
}
