/*
 * Binds the shared observer hub base to alarm state update messages.
 */
using Galvinia.TraceNetCloud.BlazorUI.API.EventMessages;

namespace Galvinia.TraceNetCloud.BlazorUI.Services.Global
{
    public class AlarmEventHub : EventHubBase<AlarmStateUpdatedMessage>
    {
    }
}
