using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Galvinia.TraceNetCloud.Command.CommandHandlers.NetworkDevices.Commands;
using Galvinia.TraceNetCloud.Core.Cqrs;
using Galvinia.TraceNetCloud.Core.Utilities;
using Galvinia.TraceNetCloud.Domain.Events.NetworkDevices;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;
using Galvinia.TraceNetCloud.Dalrevik.Model;
using Galvinia.Util.Subscribers;

namespace Galvinia.TraceNetCloud.MessageReceiver.DomainEventSubscribers;

/// <summary>
/// Handles site ID changes announced through GatewaySettingChangeRequestedEvent by running a site
/// ID refresh. Only one instance of this handling runs at a time across the process, because the
/// lock is static.
/// </summary>
internal class SiteIdGatewaySettingChangeRequestedEventSubscriber : DomainEventSubscriberBase
{
    // Define the completely unique lock for this class. It is BECAUSE of this that processing of the
    // SiteIdGatewaySettingChangeRequestedEvent "cannot be done concurrently".
    private static readonly object _lock = new();

    private readonly ICommandHandler<RefreshSiteIdCommand> _refreshSiteIdCommandHandler;

    // Which events do we even need to see?
    private readonly HashSet<string> _subscribedEventNames = new() { nameof(GatewaySettingChangeRequestedEvent) };

    public SiteIdGatewaySettingChangeRequestedEventSubscriber(
        ICommandHandler<RefreshSiteIdCommand> refreshSiteIdCommandHandler)
    {
        _refreshSiteIdCommandHandler = refreshSiteIdCommandHandler;
    }

    /// <summary>
    /// Hands out a copy on each read, so a caller that changes the returned set cannot change which
    /// events this subscriber sees.
    /// </summary>
    protected override HashSet<string> SubscribedEventNames => _subscribedEventNames.ToHashSet();

    protected override void HandleInternal(GenesisServerDomainEventMessageV1 message)
    {
        var e = JsonConvert.DeserializeObject<GatewaySettingChangeRequestedEvent>(message.Payload);
        // Any other gateway setting arrives under the same event name, so the setting type must be
        // checked. A payload that deserializes to null is ignored.
        if (e is null || e.SettingType != EmbryxNetworkDeviceSetting.SiteId)
            // I don't know what the event is, or it's some setting we don't care about
            // (i.e. NOT changing a SITE ID), there's no reason to do anything.
            return;

        // TryLock does not wait. A site ID message that arrives while another is being handled is
        // dropped rather than queued, so a burst of events leads to a single refresh.
        using var locked = new TryLock(_lock);
        if (!locked.HasLock)
            // If we couldn't get the lock, just bail because someone ELSE is already working on it.
            // Because all these dang domain events come so frequently, in a clump, The first one
            // gets triggered and as soon as it goes to process the message against the database,
            // we're likely to get one from "AlarmReceiver" shortly thereafter and "try" to
            // process THAT message at almost the same moment. That can crash spectacularly.
            return;

        // So NOW this really is a site ID change.

        _refreshSiteIdCommandHandler.Handle(new RefreshSiteIdCommand());
    }
}
