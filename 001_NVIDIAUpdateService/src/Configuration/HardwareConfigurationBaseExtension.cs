/*
 * Divides total and available system memory by the numeric value of unit, rounds each to two
 * decimals and returns them as (total, available). A total of 10 with a unit value of 4 gives 2.5.
 */
namespace NVIDIA.UpdateService.Configuration
{
    using System;

    public static class HardwareConfigurationBaseExtension
    {
        public static Tuple<double, double> GetConvertedSystemMemory(this IHardwareConfiguration configuration, MemoryUnits unit)
        {
            // The cast to double comes first, so remainders are kept, and a unit of 0 gives
            // infinity or NaN instead of throwing.
            var totalSystemMemory = (double)configuration.TotalSystemMemory / (long)unit;
            var availableSystemMemory = (double)configuration.AvailableSystemMemory / (long)unit;
            return Tuple.Create(Math.Round(totalSystemMemory, 2), Math.Round(availableSystemMemory, 2));
        }
    }
}
