namespace Galvinia.TraceNetCloud.BlazorUI.Interfaces.Observers;

/// <summary>
/// A message posted to the v1/event API and passed through an event hub to its observers.
/// </summary>
public interface IEventMessage
{
}
