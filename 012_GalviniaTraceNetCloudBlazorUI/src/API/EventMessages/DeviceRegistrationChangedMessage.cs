/*
 * Body of the registration route. Its three values go to each registration listener first, and
 * then the whole message goes to its hub.
 */
using Galvinia.TraceNetCloud.BlazorUI.Interfaces.Observers;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;

namespace Galvinia.TraceNetCloud.BlazorUI.API.EventMessages;

public class DeviceRegistrationChangedMessage : IEventMessage
{
    public Guid DeviceId { get; set; }
    public string ExternalId { get; set; } 
    public DeviceRegistrationStatus NewStatus { get; set; }
}
