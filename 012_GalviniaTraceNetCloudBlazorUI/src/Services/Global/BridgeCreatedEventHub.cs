/*
 * Binds the shared observer hub base to bridge creation messages.
 */
using Galvinia.TraceNetCloud.BlazorUI.API.EventMessages;

namespace Galvinia.TraceNetCloud.BlazorUI.Services.Global
{
    public class BridgeCreatedEventHub : EventHubBase<BridgeCreatedMessage>
    {
    }
}
