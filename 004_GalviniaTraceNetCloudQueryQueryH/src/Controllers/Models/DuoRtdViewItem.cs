/*
 * Holds one flat row that ties a sensor, by id, name, type and index, to a Duo by id and name.
 */
using Galvinia.TraceNetCloud.Query.QueryHandlers.Controllers.Models;

namespace Galvinia.TraceNetCloud.Query.QueryHandlers.Controllers.Models
{
    public class DuoRtdViewItem
    {
        public Guid DuoId { get; set; }
        public string DuoName { get; set; }
        public Guid SensorId { get; set; }
        public string SensorName { get; set; }
        public string SensorType { get; set; }
        public int SensorIndex { get; set; }
    }
}
