/*
 * Base for domain-event subscribers. Handle forwards a message to the subclass's HandleInternal
 * only when its DomainEventName is in the subclass's SubscribedEventNames set, and ignores it
 * otherwise.
 */
using Galvinia.TraceNetCloud.Dalrevik.Model;
using Galvinia.Util.Interfaces.Processors;

namespace Galvinia.Util.Subscribers;

public abstract class DomainEventSubscriberBase : IDomainEventSubscriber
{
    protected abstract HashSet<string> SubscribedEventNames { get; }

    protected abstract void HandleInternal(GenesisServerDomainEventMessageV1 message);

    public virtual void Handle(GenesisServerDomainEventMessageV1 message)
    {
        if (SubscribedEventNames.Contains(message.DomainEventName))
            HandleInternal(message);
    }
}
