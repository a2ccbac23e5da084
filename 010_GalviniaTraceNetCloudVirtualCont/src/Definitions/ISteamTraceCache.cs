using System.Collections.Generic;
using Galvinia.TraceNetCloud.Dalrevik.Model;
using Galvinia.TraceNetCloud.VirtualControllerServer.Models;

namespace Galvinia.TraceNetCloud.VirtualControllerServer.Definitions
{
    /// <summary>
    /// Holds steam-traced circuits in memory so they can be looked up by circuit address or by
    /// sensor address.
    /// </summary>
    public interface ISteamTraceCache
    {
        IEnumerable<SteamTrace> GetAllSteamTraces();

        /// <summary>
        /// More than one circuit can share a sensor, so every circuit using the supplied sensor
        /// address is returned.
        /// </summary>
        IEnumerable<SteamTrace> GetSteamTracesByRtdAddress(RtdAddress messageExternalId);

        /// <summary>
        /// Attempts to retrieve a usable instance of <see cref="SteamTrace"/> represented by the supplied <see cref="DeviceAddress"/>.
        /// </summary>
        /// <param name="deviceAddress">The device address to match to the <see cref="SteamTrace.Address"/>.</param>
        /// <param name="steamTrace">If present on the <see cref="ISteamTraceCache"/> according to the supplied address, an instance of <see cref="SteamTrace"/>; otherwise, <see langword="null"/>.</param>
        bool TryGetSteamTraceByAddress(DeviceAddress deviceAddress, out SteamTrace steamTrace);
    }
}
