using Galvinia.TraceNetCloud.BlazorUI.API.EventMessages;

namespace Galvinia.TraceNetCloud.BlazorUI.Services.Global
{
    /// <summary>
    /// Distributes firmware update progress messages to registered observers.
    /// </summary>
    public class FirmwareUpdateProgressChangedEventHub : EventHubBase<FirmwareUpdateProgressChangedMessage>
    {
    }
}
