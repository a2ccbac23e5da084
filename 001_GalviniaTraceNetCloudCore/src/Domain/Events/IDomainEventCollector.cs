using System;
using System.Collections.Generic;

namespace Galvinia.TraceNetCloud.Core.Domain.Events
{
    public interface IDomainEventCollector
    {
        /// <summary>
        /// Collects an event to publish later.
        /// </summary>
        /// <param name="domainEvent"></param>
        void Collect(IDomainEvent domainEvent);

        void Collect(IEnumerable<IDomainEvent> domainEvents);

        /// <summary>
        /// This overload takes the entity and gathers the events from it. It lets callers avoid
        /// reading GetPendingEvents themselves.
        /// </summary>
        void CollectDomainEvents(IDomainEntity entity);

        /// <summary>
        /// The predicate runs against the events collected so far and returns true if any of them
        /// match.
        /// </summary>
        bool ContainsEvent(Func<IDomainEvent, bool> predicate);
    }
}
