/*
 * Holds one flat row that pairs a Dtm, with its name, external id and controller type, to an Rtd
 * with its name, sensor type and index.
 */
using Galvinia.TraceNetCloud.Query.QueryHandlers.Controllers.Models;

namespace Galvinia.TraceNetCloud.Query.QueryHandlers.Controllers.Models
{
    public class DtmToRtdDetailViewItem
    {
        public Guid DtmId { get; set; }
        public string DtmName { get; set; }
        public string DtmExternalId { get; set; }
        public string ControllerType { get; set; }
        public Guid RtdId { get; set; }
        public string RtdName { get; set; }
        public string SensorType { get; set; }
        public int SensorIndex { get; set; }
    }
}
