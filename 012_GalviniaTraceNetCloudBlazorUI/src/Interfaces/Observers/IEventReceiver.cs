/*
 * Accepts new event messages; contravariant like IEventObserver, but with its own method name.
 */
namespace Galvinia.TraceNetCloud.BlazorUI.Interfaces.Observers;

public interface IEventReceiver<in T> where T : IEventMessage
{
    void ProcessNewEventMessage(T newEvent);
}
