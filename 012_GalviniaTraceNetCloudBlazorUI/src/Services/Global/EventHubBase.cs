/*
 * Generic publish and subscribe hub that remembers the latest message of type T and delivers each
 * new message to the registered observers. A newly registered observer is first replayed the
 * latest message, so late subscribers start from current state. Delivery runs every observer's
 * Update on the thread pool in parallel and blocks the publisher until all have finished.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Galvinia.TraceNetCloud.BlazorUI.Interfaces.Observers;

namespace Galvinia.TraceNetCloud.BlazorUI.Services.Global
{
    public abstract class EventHubBase<T> : IEventHub<T>, IEventReceiver<T> where T : IEventMessage
    {
        private readonly List<IEventObserver<T>> _observers = new List<IEventObserver<T>>();
        private T _latestEventMessage;

        public void RegisterObserver(IEventObserver<T> eventObserver)
        {
            if (eventObserver == null)
            {
                return;
            }

            if (_latestEventMessage != null)
            {
                // The replay runs synchronously on the registering thread, before the observer is
                // added to the list.
                eventObserver.Update(_latestEventMessage);
            }

            lock (_observers)
            {
                if (!_observers.Contains(eventObserver))
                {
                    _observers.Add(eventObserver);
                }
            }
        }

        public void UnregisterObserver(IEventObserver<T> eventObserver)
        {
            lock (_observers)
            {
                if (_observers.Contains(eventObserver))
                {
                    _observers.Remove(eventObserver);
                }
            }
        }

        public void ProcessNewEventMessage(T newEvent)
        {
            _latestEventMessage = newEvent;

            IEventObserver<T>[] observers;
            lock (_observers)
            {
                // Taking a snapshot under the lock means registrations made during delivery don't
                // affect this round, and observers are called outside the lock.
                observers = _observers.ToArray();
            }
            var tasks = observers.Select(o => Task.Run(() => TryUpdateObserver(o, newEvent))).ToArray();
            // TryUpdateObserver catches every observer exception, so WaitAll does not throw for a
            // failing observer and other observers still receive the message.
            Task.WaitAll(tasks);
        }

        private static void TryUpdateObserver(IEventObserver<T> eventObserver, T newEvent)
        {
            try
            {
                eventObserver.Update(newEvent);
            }
            catch
            {
                // Observer failures are ignored
            }
        }
    }
}
