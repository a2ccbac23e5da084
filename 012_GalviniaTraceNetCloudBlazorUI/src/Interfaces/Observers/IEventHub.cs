/*
 * Observer registry per message type; covariant T lets a hub of derived messages pass as a base
 * hub.
 */
namespace Galvinia.TraceNetCloud.BlazorUI.Interfaces.Observers;

public interface IEventHub<out T> where T : IEventMessage
{
    void RegisterObserver(IEventObserver<T> eventObserver);
    void UnregisterObserver(IEventObserver<T> eventObserver);
}
