/*
 * Collects reported booleans in order under a lock, so tests can assert exactly what a check
 * reported.
 */
using System.Collections.Generic;

namespace NVIDIA.UpdateService.Tests
{
    public class Progress : IProgress<bool>
    {
        public readonly List<bool> Reports = new List<bool>();

        public void Report(bool value)
        {
            lock (Reports)
                Reports.Add(value);
        }
    }
}
