/*
 * Body of the open-joining-mode route. IsActive carries the new state, and DeviceId is a string
 * here.
 */
using Galvinia.TraceNetCloud.BlazorUI.Interfaces.Observers;

namespace Galvinia.TraceNetCloud.BlazorUI.API.EventMessages;

public class OpenJoiningModeUpdatedMessage : IEventMessage
{
    public string DeviceId { get; set; }
    public string ExternalId { get; set; }

    public bool IsActive { get; set; }
}
