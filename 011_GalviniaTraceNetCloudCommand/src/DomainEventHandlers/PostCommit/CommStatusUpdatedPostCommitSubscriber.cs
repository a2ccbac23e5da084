/*
 * Reports availability changes of network devices and of devices to a REST endpoint after commit.
 * Handle logs every incoming event and maps either supported event type to a payload of deviceId
 * and isAvailable. It sends that payload through RestHelper.SendRestMessageAsync to
 * v1/event/commstatuschange, using the server settings captured in the constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RestSharp;
using Galvinia.Logging.Interface;
using Galvinia.TraceNetCloud.Command.Helpers;
using Galvinia.TraceNetCloud.Core.Configuration.Interfaces;
using Galvinia.TraceNetCloud.Core.Domain.Events;
using Galvinia.TraceNetCloud.Domain.Events.Devices;
using Galvinia.TraceNetCloud.Domain.Events.NetworkDevices;
using Galvinia.Util.Interfaces;

namespace Galvinia.TraceNetCloud.Command.DomainEventHandlers.PostCommit;

public class CommStatusUpdatedPostCommitSubscriber : IPostCommitDomainEventSubscriber
{
    private readonly IApplicationSettingsProvider _applicationSettingsProvider;
    private readonly ILogHelper _logHelper;

    private readonly IAppSettings _genesisServerAppSettings;

    /// <summary>
    /// Both listed types are matched by the switch in Handle; a type added here without a matching
    /// arm would be sent as an empty object.
    /// </summary>
    private static readonly IEnumerable<Type> _supportedEventTypes = new List<Type>
    {
        typeof(NetworkDeviceAvailabilityChangedEvent),
        typeof(DeviceAvailabilityChangedEvent)
    };

    public CommStatusUpdatedPostCommitSubscriber(IGenesisServerSettingsProvider genesisServerSettingsProvider, IApplicationSettingsProvider applicationSettingsProvider, ILogHelper logHelper)
    {
        _genesisServerAppSettings = genesisServerSettingsProvider.GetAppSettings();
        _applicationSettingsProvider = applicationSettingsProvider;
        _logHelper = logHelper;
    }

    public void Handle(IDomainEvent domainEvent)
    {
        // Logging comes before any type check, so every event routed here is traced.
        _logHelper.LogTrace($"{domainEvent.GetType().Name} was received by {GetType().Name}");
        // Both arms produce the same lower-case member names, taking isAvailable from NewStatus;
        // any other event falls to the empty object and is still sent.
        object dto = domainEvent switch
        {
            NetworkDeviceAvailabilityChangedEvent naEvent => new { deviceId = naEvent.DeviceId, isAvailable = naEvent.NewStatus },
            DeviceAvailabilityChangedEvent daEvent => new { deviceId = daEvent.DeviceId, isAvailable = daEvent.NewStatus },
            _ => new { }
        };
        RestHelper.SendRestMessageAsync(_genesisServerAppSettings, _applicationSettingsProvider.ReceiverServiceSettings, _logHelper, "v1/event/commstatuschange", dto);
    }

    public IEnumerable<Type> SupportedEventTypes => _supportedEventTypes.ToList();
}
