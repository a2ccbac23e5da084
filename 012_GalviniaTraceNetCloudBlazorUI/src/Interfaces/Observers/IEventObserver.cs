/*
 * Receives an event message; contravariant T lets a base-type observer take derived messages.
 */
namespace Galvinia.TraceNetCloud.BlazorUI.Interfaces.Observers;

public interface IEventObserver<in T> where T : IEventMessage
{
    void Update(T eventMessage);
}
