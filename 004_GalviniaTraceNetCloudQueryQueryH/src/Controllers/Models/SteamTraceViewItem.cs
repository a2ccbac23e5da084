/*
 * Holds one steam trace and its controller, each by id, name and external id, plus a Guid-to-Guid
 * map.
 */
using Galvinia.TraceNetCloud.Query.QueryHandlers.Controllers.Models;

namespace Galvinia.TraceNetCloud.Query.QueryHandlers.Controllers.Models
{
    public class SteamTraceViewItem
    {
        public Guid SteamTraceId { get; set; }
        public string SteamTraceName { get; set; }
        public string SteamTraceExternalId { get; set; }
        public Guid SteamTraceControllerId { get; set; }
        public string SteamTraceControllerName { get; set; }
        public string SteamTraceControllerExternalId { get; set; }

        /// <summary>
        /// Each key holds one value, so no key can map to two ids; starts empty.
        /// </summary>
        public Dictionary<Guid, Guid> ExistingRtdDtmMapping { get; set; } = new Dictionary<Guid, Guid>();

    }
}
