using Galvinia.TraceNetCloud.BlazorUI.API.EventMessages;

namespace Galvinia.TraceNetCloud.BlazorUI.Services.Global;

/// <summary>
///     Holds an event hub in a singleton state for a worker service to pass events into our Observables for our web UI
///     Observers.
/// </summary>
public class ReadingEventHub : EventHubBase<NewReadingMessage>
{
}
