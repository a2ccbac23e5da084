/*
 * Body of the card-update-complete route, which forwards just these two values to the shared event
 * hub.
 */
using Galvinia.TraceNetCloud.BlazorUI.Interfaces;
using Galvinia.TraceNetCloud.BlazorUI.Interfaces.Observers;

namespace Galvinia.TraceNetCloud.BlazorUI.API.EventMessages;

public class CardChangeResults : IEventMessage
{
    public Guid ControllerDeviceId { get; set; }
    public bool Success { get; set; }
}
