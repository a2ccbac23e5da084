/*
 * Wraps a ConcurrentQueue and tells subscribers of each change through event args that carry the
 * action and the item. Handlers run synchronously inside Enqueue or TryDequeue, after the queue
 * has already changed. Raising is not atomic with the change, so concurrent callers can see events
 * in a different order than the queue changes.
 */
using System.Collections.Concurrent;

namespace Galvinia.TraceNetCloud.Command.Productions;

public enum NotifyConcurrentQueueChangedAction
{
    Enqueue,
    Dequeue
}

public class NotifyConcurrentQueueChangedEventArgs<T> : EventArgs
{
    public NotifyConcurrentQueueChangedEventArgs(NotifyConcurrentQueueChangedAction action, T changedItem)
    {
        Action = action;
        ChangedItem = changedItem;
    }

    public NotifyConcurrentQueueChangedAction Action { get; }
    public T ChangedItem { get; }
}

/// <summary>
/// A concurrent queue that raises ContentChanged after each enqueue and each successful dequeue.
/// The event is raised on the thread that changed the queue.
/// </summary>
public class ObservableConcurrentQueue<T>
{
    private readonly ConcurrentQueue<T> _queue = new();

    public event EventHandler<NotifyConcurrentQueueChangedEventArgs<T>> ContentChanged;

    public int Count => _queue.Count;

    public void Enqueue(T item)
    {
        _queue.Enqueue(item);
        // Raised after the item is queued, so a handler reading Count already counts it unless
        // another thread has taken it since.
        ContentChanged?.Invoke(this, new NotifyConcurrentQueueChangedEventArgs<T>(NotifyConcurrentQueueChangedAction.Enqueue, item));
    }

    public bool TryDequeue(out T result)
    {
        // An empty queue raises nothing, and result is left at default.
        if (!_queue.TryDequeue(out result))
        {
            return false;
        }

        ContentChanged?.Invoke(this, new NotifyConcurrentQueueChangedEventArgs<T>(NotifyConcurrentQueueChangedAction.Dequeue, result));
        return true;
    }
}
