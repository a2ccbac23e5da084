/*
 * Refreshes site ids when a gateway setting change event for the site id setting arrives. The
 * payload is deserialized, and events for other setting types are ignored. The refresh command
 * runs only if a lock shared by all instances of this class is obtained, so an event arriving
 * during another refresh is dropped rather than queued.
 */
using Newtonsoft.Json;
using Galvinia.TraceNetCloud.Command.CommandHandlers.NetworkDevices.Commands;
using Galvinia.TraceNetCloud.Core.Cqrs;
using Galvinia.TraceNetCloud.Core.Utilities;
using Galvinia.TraceNetCloud.Domain.Events.NetworkDevices;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;
using Galvinia.TraceNetCloud.Dalrevik.Model;
using Galvinia.Util.Subscribers;

namespace Galvinia.TraceNetCloud.MessageReceiver.DomainEventSubscribers;

internal class SiteIdGatewaySettingChangeRequestedEventSubscriber : DomainEventSubscriberBase
{
    /// <summary>
    /// Static, so every instance of this subscriber contends for the same lock.
    /// </summary>
    private static readonly object _lock = new();
    private readonly ICommandHandler<RefreshSiteIdCommand> _refreshSiteIdCommandHandler;

    private readonly HashSet<string> _subscribedEventNames =
    [
        typeof(GatewaySettingChangeRequestedEvent).Name
    ];

    public SiteIdGatewaySettingChangeRequestedEventSubscriber(
        ICommandHandler<RefreshSiteIdCommand> refreshSiteIdCommandHandler)
    {
        _refreshSiteIdCommandHandler = refreshSiteIdCommandHandler;
    }

    /// <summary>
    /// Returns a copy, so callers cannot change the subscriber's own set.
    /// </summary>
    protected override HashSet<string> SubscribedEventNames => _subscribedEventNames.ToHashSet();

    protected override void HandleInternal(GenesisServerDomainEventMessageV1 message)
    {
        var @event = JsonConvert.DeserializeObject<GatewaySettingChangeRequestedEvent>(message.Payload);
        // A null deserialization result or any other setting type ends handling here.
        if (@event is not { SettingType: EmbryxNetworkDeviceSetting.SiteId }) return;
        
        using var tryLock = new TryLock(_lock, 0);
        // If the lock was not obtained, the event is skipped.
        if (!tryLock.HasLock) return;
        
        var refreshSiteIdCommand = new RefreshSiteIdCommand();
        _refreshSiteIdCommandHandler.Handle(refreshSiteIdCommand);
    }
}
