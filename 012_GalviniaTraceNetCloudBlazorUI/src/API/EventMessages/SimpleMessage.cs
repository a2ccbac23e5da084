/*
 * Shared body of the card-added and card-removed routes: a target ExternalId and a Payload string
 * passed on unparsed.
 */
using Galvinia.TraceNetCloud.BlazorUI.Interfaces.Observers;

namespace Galvinia.TraceNetCloud.BlazorUI.API.EventMessages;

public class SimpleMessage : IEventMessage
{
    public string ExternalId { get; set; }
    public string Payload { get; set; }
}
