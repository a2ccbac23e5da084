/*
 * Groups one device's set points, its readings keyed by RTD address, and the strategy that reduces
 * those readings to temperatures.
 */
using System.Collections.Concurrent;
using Galvinia.TraceNetCloud.Dalrevik.Model;
using Galvinia.TraceNetCloud.VirtualControllerServer.Definitions;


namespace Galvinia.TraceNetCloud.VirtualControllerServer.Models
{
    public record SteamTrace(DeviceAddress DeviceAddress,
        List<SetPoint>? SetPoints,
        ConcurrentDictionary<RtdAddress, Reading> RtdReadings,
        ITemperatureCalculationStrategy TemperatureCalculationStrategy)
    {
        /// <summary>
        /// Builds a new list on each access.
        /// </summary>
        public List<RtdAddress> RtdAddresses => RtdReadings.Keys.ToList();


    }
}
