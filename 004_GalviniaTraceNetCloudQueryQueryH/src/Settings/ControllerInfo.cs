/*
 * Holds a controller's id, external identifier and device type as a plain settable record.
 */
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;

namespace Galvinia.TraceNetCloud.Query.QueryHandlers.Settings;

public class ControllerInfo
{
    public Guid ControllerId { get; set; }
    public string ExternalId { get; set; } = null!;
    public DeviceType ControllerType { get; set; }
}
