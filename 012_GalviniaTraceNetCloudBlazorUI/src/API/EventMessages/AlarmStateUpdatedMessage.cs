/*
 * Body of the new-alarm-state route, passed whole to the alarm hub. It names the device by Guid,
 * by ExternalId and by a byte DeviceIndex.
 */
using Galvinia.TraceNetCloud.BlazorUI.Interfaces.Observers;

namespace Galvinia.TraceNetCloud.BlazorUI.API.EventMessages;

public class AlarmStateUpdatedMessage : IEventMessage
{
    public string ExternalId { get; set; }
    public Guid DeviceId { get; set; }
    public byte DeviceIndex { get; set; }
    public string AlarmType { get; set; }
    public string AlarmState { get; set; }
    public DateTimeOffset EventDate { get; set; }
}
