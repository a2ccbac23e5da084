/*
 * Body of the bridge-created route. Unlike most messages here, DeviceId is a string rather than a
 * Guid.
 */
using Galvinia.TraceNetCloud.BlazorUI.Interfaces;
using Galvinia.TraceNetCloud.BlazorUI.Interfaces.Observers;

namespace Galvinia.TraceNetCloud.BlazorUI.API.EventMessages;

public class BridgeCreatedMessage : IEventMessage
{
    public string DeviceId { get; set; }
    public string ExternalId { get; set; }
    public bool IsAvailable { get; set; }
}
