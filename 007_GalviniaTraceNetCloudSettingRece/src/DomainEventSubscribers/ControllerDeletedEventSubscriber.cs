/*
 * Reacts to controller-deleted domain events by clearing the setting cache. The cache is the same
 * singleton that SettingsMessageProcessor checks before it dispatches a setting message.
 */
using Newtonsoft.Json;
using Galvinia.TraceNetCloud.Domain.Events;
using Galvinia.TraceNetCloud.Domain.Events.Controllers;
using Galvinia.TraceNetCloud.Dalrevik.Model;
using Galvinia.TraceNetCloud.Core.Extensions;
using Galvinia.TraceNetCloud.SettingReceiver.Definitions;
using Galvinia.Util.Subscribers;

namespace Galvinia.TraceNetCloud.SettingReceiver.DomainEventSubscribers;

internal class ControllerDeletedEventSubscriber : DomainEventSubscriberBase
{
    private readonly ISettingCache _settingCache;
    private readonly HashSet<string> _subscribedEventNames;

    public ControllerDeletedEventSubscriber(ISettingCache settingCache)
    {
        _settingCache = settingCache;
        _subscribedEventNames = new HashSet<string> {nameof(ControllerDeletedEvent)};
    }

    protected override HashSet<string> SubscribedEventNames
    {
        // Returns a copy, so a caller that edits the set cannot change which events this
        // subscriber accepts.
        get { return _subscribedEventNames.ToHashSet(); }
    }

    protected override void HandleInternal(GenesisServerDomainEventMessageV1 message)
    {
        var controllerDeletedEvent = JsonConvert.DeserializeObject<ControllerDeletedEvent>(message.Payload);
        // No field of the event is read. Only a payload that deserializes to null (for example the
        // JSON literal null) skips invalidation, and malformed JSON throws from the deserializer.
        if (controllerDeletedEvent == null)
            return;
        _settingCache.InvalidateCache();
    }

    private static readonly object _lock = new();
    
}
