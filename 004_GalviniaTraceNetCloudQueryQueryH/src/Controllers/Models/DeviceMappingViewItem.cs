/*
 * Holds one flat row that links a controller, a device and a sensor, each by id, name and type,
 * plus the sensor's index.
 */
using Galvinia.TraceNetCloud.Query.QueryHandlers.Controllers.Models;

namespace Galvinia.TraceNetCloud.Query.QueryHandlers.Controllers.Models
{
    public class DeviceMappingViewItem
    {
        public Guid ControllerId { get; set; }
        public string ControllerName { get; set; }
        public string ControllerType { get; set; }
        public Guid DeviceId { get; set; }
        public string DeviceName { get; set; }
        public string DeviceType { get; set; }
        public Guid SensorId { get; set; }
        public string SensorName { get; set; }
        public string SensorType { get; set; }
        /// <summary>
        /// An int, so it reads 0 when never set.
        /// </summary>
        public int SensorIndex { get; set; }
    }
}
