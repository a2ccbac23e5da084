/*
 * Pre-commit subscriber contract: Handle receives one event, and SupportedEventTypes lists the
 * event types it accepts.
 */
using System;
using System.Collections.Generic;

namespace Galvinia.TraceNetCloud.Core.Domain.Events
{
    public interface IPreCommitDomainEventSubscriber
    {
        void Handle(IDomainEvent domainEvent);

        IEnumerable<Type> SupportedEventTypes { get; }
    }
}
