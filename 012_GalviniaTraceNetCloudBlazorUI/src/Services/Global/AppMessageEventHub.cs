/*
 * Binds the shared observer hub base to application message events.
 */
using Galvinia.TraceNetCloud.BlazorUI.API.EventMessages;

namespace Galvinia.TraceNetCloud.BlazorUI.Services.Global
{
    public class AppMessageEventHub : EventHubBase<AppMessage>
    {
    }
}
