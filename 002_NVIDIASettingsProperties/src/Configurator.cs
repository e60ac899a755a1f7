using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace NVIDIA.Settings
{
    /// <summary>
    /// Settings kept in a plain file of one name=value line each. The names in the file are the
    /// names it knows; any other name throws KeyNotFoundException.
    /// </summary>
    public class Configurator : IConfigurator
    {
        private readonly string _fileName;

        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public Configurator(string fileName)
        {
            _fileName = fileName;

            foreach (var line in File.ReadAllLines(fileName))
            {
                var separator = line.IndexOf('=');
                if (separator > 0)
                    _values[line.Substring(0, separator).Trim()] = line.Substring(separator + 1);
            }
        }

        /// <summary>
        /// Objects kept for this configurator, such as the properties object GetProperties makes.
        /// </summary>
        public ICollection<object> PropertyCollection { get; } = new List<object>();

        /// <summary>
        /// The stored value, or null where it is empty.
        /// </summary>
        public object GetValue(string name)
        {
            var value = _values[name];
            return string.Empty.Equals(value) ? null : value;
        }

        /// <summary>
        /// Stores the value and writes the file back.
        /// </summary>
        public void SetValue(string name, object value)
        {
            if (!_values.ContainsKey(name))
                throw new KeyNotFoundException(string.Format("Unknown setting {0}", name));

            _values[name] = value;
            File.WriteAllLines(_fileName, _values.Select(x => x.Key + "=" + x.Value));
        }
    }
}
