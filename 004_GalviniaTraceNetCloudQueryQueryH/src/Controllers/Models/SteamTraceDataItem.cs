/*
 * Holds one flat row for a steam trace and its controller, each with id, name and external id,
 * plus optional Rtd and Dtm ids.
 */
using Galvinia.TraceNetCloud.Query.QueryHandlers.Controllers.Models;

namespace Galvinia.TraceNetCloud.Query.QueryHandlers.Controllers.Models
{
    public class SteamTraceDataItem
    {
        public Guid SteamTraceId { get; set; }
        public string SteamTraceName { get; set; }
        public string SteamTraceExternalId { get; set; }
        public Guid SteamTraceControllerId { get; set; }
        public string SteamTraceControllerName { get; set; }
        public string SteamTraceControllerExternalId { get; set; }
        /// <summary>
        /// Nullable, so it stays null when no Rtd id is given.
        /// </summary>
        public Guid? RtdId { get; set; }
        public Guid? DtmId { get; set; }
    }
}
