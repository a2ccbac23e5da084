/*
 * Body of the controller-changed route. All four fields, the identifier included, arrive as
 * strings and are passed on as received.
 */
using Galvinia.TraceNetCloud.BlazorUI.Interfaces.Observers;

namespace Galvinia.TraceNetCloud.BlazorUI.API.EventMessages;

public class ControllerChangedMessage : IEventMessage
{
    public string EventName { get; set; }

    public string ControllerId { get; set; }

    public string ControllerType { get; set; }

    public string ControllerName { get; set; }
}
