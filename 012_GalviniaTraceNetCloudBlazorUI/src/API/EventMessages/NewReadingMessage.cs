/*
 * Body of the new-reading route. The reading is a domain UnitValue. The device is named by Guid,
 * ExternalId and a byte DeviceIndex, and ReadingType is free text.
 */
using Galvinia.TraceNetCloud.BlazorUI.Interfaces.Observers;
using Galvinia.TraceNetCloud.Domain.ValueObjects;

namespace Galvinia.TraceNetCloud.BlazorUI.API.EventMessages;

public class NewReadingMessage : IEventMessage
{
    public string ExternalId { get; set; }
    public Guid DeviceId { get; set; }
    public byte DeviceIndex { get; set; }
    public string ReadingType { get; set; }
    public UnitValue Reading { get; set; }
    public DateTimeOffset OccurredAt { get; set; }
}
