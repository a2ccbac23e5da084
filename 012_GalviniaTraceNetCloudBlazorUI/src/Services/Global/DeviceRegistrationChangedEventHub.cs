/*
 * Binds the shared observer hub base to device registration change messages.
 */
using Galvinia.TraceNetCloud.BlazorUI.API.EventMessages;

namespace Galvinia.TraceNetCloud.BlazorUI.Services.Global
{
    public class DeviceRegistrationChangedEventHub : EventHubBase<DeviceRegistrationChangedMessage>
    {

    }
}
