/*
 * Pushes each received reading to a REST endpoint once per device id mapped to the reading's
 * external id. Handle stops when the receiver settings turn REST sending off, and it drops
 * current, power and power-level readings above a fixed limit. It looks up device ids in the
 * injected cache. For each id it posts a payload with the rounded display value and unit to
 * v1/event/newreading, awaiting each send before the next.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Galvinia.Logging.Interface;
using Galvinia.TraceNetCloud.Command.Helpers;
using Galvinia.TraceNetCloud.Command.Interfaces;
using Galvinia.TraceNetCloud.Core.Configuration.Interfaces;
using Galvinia.TraceNetCloud.Core.Domain.Events;
using Galvinia.TraceNetCloud.Domain.Events.Readings;
using Galvinia.TraceNetCloud.Domain.ValueObjects;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Readings;
using Galvinia.TraceNetCloud.Dalrevik.Extensions;
using Galvinia.Util.Interfaces;

namespace Galvinia.TraceNetCloud.Command.DomainEventHandlers.PostCommit;

public class ReadingPostCommitSubscriber : IPostCommitDomainEventSubscriber
{
    private readonly IApplicationSettingsProvider _applicationSettingsProvider;
    private readonly ILogHelper _logHelper;
    private readonly IAppSettings _genesisServerAppSettings;
    private readonly IDeviceIdCache _deviceIdCache;
    
    private static readonly IEnumerable<Type> _supportedEventTypes = new List<Type>()
    {
        typeof(ReadingReceivedEvent)
    };

    public ReadingPostCommitSubscriber(IGenesisServerSettingsProvider genesisServerSettingsProvider, IApplicationSettingsProvider applicationSettingsProvider,
        ILogHelper logHelper, IDeviceIdCache deviceIdCache)
    {
        _genesisServerAppSettings = genesisServerSettingsProvider.GetAppSettings();
        _applicationSettingsProvider = applicationSettingsProvider;
        _logHelper = logHelper;
        _deviceIdCache = deviceIdCache;
    }

    public async void Handle(IDomainEvent domainEvent)
    {
        // This flag is read through the provider on every event, unlike the server settings
        // captured once in the constructor.
        if (!_applicationSettingsProvider.ReceiverServiceSettings.SendRestMessages)
        {
            return;
        }
        _logHelper.LogTrace($"{domainEvent.GetType().Name} was received by {GetType().Name}");
        // A direct cast: any event other than ReadingReceivedEvent that reaches this point throws
        // InvalidCastException.
        var eventInfo = (ReadingReceivedEvent) domainEvent;
        
        // Amps, wattage and level readings above this limit are treated as invalid and dropped.
        if (eventInfo.NewReading.Type is EmbryxReadingType.Current or EmbryxReadingType.Power or EmbryxReadingType.PowerLevel
            && eventInfo.NewReading.Value > 1145)
        {
            return;
        }

        // If the cache returns an empty sequence, nothing is sent; three ids for one external id
        // yield three posts of the same reading.
        var deviceIds = _deviceIdCache.GetDeviceIds(eventInfo.NewReading.ExternalId);
        foreach (var deviceId in deviceIds)
        {
            var dto = new
            {
                DeviceId = deviceId,
                eventInfo.NewReading.ExternalId,
                eventInfo.NewReading.DeviceIndex,
                ReadingType = eventInfo.NewReading.Type.ToString(),
                Reading = new UnitValue()
                    {Unit = eventInfo.NewReading.DisplayUnit.DisplayString(), Value = Math.Round(eventInfo.NewReading.DisplayValue, 1).ToString()},
                OccurredAt = eventInfo.NewReading.OccurredAt
            };
            // Awaiting inside the loop sends the posts one after another, in the order the cache
            // returns the ids.
            await RestHelper.SendRestMessageAsync(_genesisServerAppSettings, _applicationSettingsProvider.ReceiverServiceSettings, _logHelper, "v1/event/newreading", dto);
        }
    }

    public IEnumerable<Type> SupportedEventTypes => _supportedEventTypes.ToList();
}
