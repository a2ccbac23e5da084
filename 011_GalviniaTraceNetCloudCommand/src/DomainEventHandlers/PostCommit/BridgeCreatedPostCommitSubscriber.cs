/*
 * Forwards the creation of a bonefish network device to a REST endpoint after commit. The
 * constructor fetches the server app settings once and reuses them for every event. Handle ignores
 * any event that is not a BonefishCreatedEvent. Otherwise it builds an anonymous payload from the
 * new device and passes it, with the receiver service settings, to RestHelper.SendRestMessageAsync
 * under v1/event/bridgecreated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Galvinia.Logging.Interface;
using Galvinia.TraceNetCloud.Command.Helpers;
using Galvinia.TraceNetCloud.Core.Configuration.Interfaces;
using Galvinia.TraceNetCloud.Core.Domain.Events;
using Galvinia.TraceNetCloud.Domain.Events.NetworkDevices;
using Galvinia.Util.Interfaces;

namespace Galvinia.TraceNetCloud.Command.DomainEventHandlers.PostCommit;

public class BridgeCreatedPostCommitSubscriber : IPostCommitDomainEventSubscriber
{
    private readonly IApplicationSettingsProvider _applicationSettingsProvider;
    private readonly ILogHelper _logHelper;
    private readonly IAppSettings _genesisServerAppSettings;

    /// <summary>
    /// Only BonefishCreatedEvent is listed, which matches the type test in Handle;
    /// SupportedEventTypes hands out a new list on each read, so callers cannot alter this static
    /// one.
    /// </summary>
    private static readonly IEnumerable<Type> _supportedEventTypes = new List<Type>
    {
        typeof(BonefishCreatedEvent)
    };

    public BridgeCreatedPostCommitSubscriber(IGenesisServerSettingsProvider genesisServerSettingsProvider, IApplicationSettingsProvider applicationSettingsProvider, ILogHelper logHelper)
    {
        _applicationSettingsProvider = applicationSettingsProvider;
        _logHelper = logHelper;
        _genesisServerAppSettings = genesisServerSettingsProvider.GetAppSettings();
    }

    public void Handle(IDomainEvent domainEvent)
    {
        // An as-cast: any other event type yields null, and the method returns without logging or
        // sending.
        var eventInfo = domainEvent as BonefishCreatedEvent;
        if (eventInfo is null)
        {
            return;
        }

        _logHelper.LogTrace($"{domainEvent.GetType().Name} was received by {GetType().Name}");
        var dto = new
        {
            DeviceId = eventInfo.NewDevice.DeviceId.ToString("D"),
            eventInfo.NewDevice.ExternalId,
            eventInfo.NewDevice.IsAvailable
        };
        RestHelper.SendRestMessageAsync(_genesisServerAppSettings, _applicationSettingsProvider.ReceiverServiceSettings,_logHelper, "v1/event/bridgecreated", dto);
    }

    public IEnumerable<Type> SupportedEventTypes => _supportedEventTypes.ToList();
}
