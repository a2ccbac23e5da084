/*
 * Binds the shared observer hub base to controller change messages.
 */
using Galvinia.TraceNetCloud.BlazorUI.API.EventMessages;

namespace Galvinia.TraceNetCloud.BlazorUI.Services.Global
{
    public class ControllerChangedEventHub : EventHubBase<ControllerChangedMessage>
    {
    }
}
