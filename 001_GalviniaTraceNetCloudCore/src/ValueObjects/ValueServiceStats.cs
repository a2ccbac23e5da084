/*
 * Immutable snapshot of one service's name, display name, state, status, memory figures and
 * processor times. Every figure is kept as the string it was given, so no unit, parsing or null
 * check is applied here.
 */
namespace Galvinia.TraceNetCloud.Core.ValueObjects
{
    public class ValueServiceStats
    {
        /// <summary>
        /// All twelve parameters are strings in the same order as the properties, so swapping two
        /// arguments, such as a memory figure and its peak, still compiles and goes unnoticed.
        /// </summary>
        public ValueServiceStats(string serviceName, string displayName, string serviceState, string serviceStatus,
            string physicalMemoryUsage, string peakPhysicalMemoryUsage, string pagedSystemMemorySize,
            string peakPagedSystemMemorySize, string pagedMemorySize, string peakPagedMemorySize,
            string privilegedProcessorTime, string totalProcessorTime)
        {
            ServiceName = serviceName;
            DisplayName = displayName;
            ServiceState = serviceState;
            ServiceStatus = serviceStatus;
            PhysicalMemoryUsage = physicalMemoryUsage;
            PeakPhysicalMemoryUsage = peakPhysicalMemoryUsage;
            PagedSystemMemorySize = pagedSystemMemorySize;
            PeakPagedSystemMemorySize = peakPagedSystemMemorySize;
            PagedMemorySize = pagedMemorySize;
            PeakPagedMemorySize = peakPagedMemorySize;
            PrivilegedProcessorTime = privilegedProcessorTime;
            TotalProcessorTime = totalProcessorTime;
        }

        public string ServiceName { get; }
        public string DisplayName { get; }
        public string ServiceState { get; }
        public string ServiceStatus { get; }
        public string PhysicalMemoryUsage { get; }
        public string PeakPhysicalMemoryUsage { get; }
        public string PagedSystemMemorySize { get; }
        public string PeakPagedSystemMemorySize { get; }
        public string PagedMemorySize { get; }
        public string PeakPagedMemorySize { get; }
        public string PrivilegedProcessorTime { get; }
        public string TotalProcessorTime { get; }
    }
}
