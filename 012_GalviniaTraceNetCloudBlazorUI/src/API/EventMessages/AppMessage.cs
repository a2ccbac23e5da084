/*
 * Body of the app-message route: three free-text strings, with priority also given as text.
 */
using Galvinia.TraceNetCloud.BlazorUI.Interfaces.Observers;

namespace Galvinia.TraceNetCloud.BlazorUI.API.EventMessages;

public class AppMessage : IEventMessage
{
    public string MessagePriority { get; set; }
    public string MessageText { get; set; }
    public string MessageHeader { get; set; }
}
