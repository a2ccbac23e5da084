/*
 * Reports changes of a network device's open-join setting to a REST endpoint after commit. Handle
 * keeps only NetworkDeviceSettingChangedEvent instances whose SettingType is OpenJoin and parses
 * the new value as a boolean. It sends the device id, external id and that flag to
 * v1/event/openjoiningmodechanged through RestHelper.SendRestMessageAsync.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Galvinia.Logging.Interface;
using Galvinia.TraceNetCloud.Command.Helpers;
using Galvinia.TraceNetCloud.Core.Configuration.Interfaces;
using Galvinia.TraceNetCloud.Core.Domain.Events;
using Galvinia.TraceNetCloud.Domain.Events.NetworkDevices;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;
using Galvinia.Util.Interfaces;

namespace Galvinia.TraceNetCloud.Command.DomainEventHandlers.PostCommit;

public class OpenJoiningModeChangedPostCommitSubscriber : IPostCommitDomainEventSubscriber
{
    private readonly IApplicationSettingsProvider _applicationSettingsProvider;
    private readonly ILogHelper _logHelper;

    private readonly IAppSettings _genesisServerAppSettings;

    private static readonly IEnumerable<Type> _supportedEventTypes = new List<Type>
    {
        typeof(NetworkDeviceSettingChangedEvent)
    };

    public OpenJoiningModeChangedPostCommitSubscriber(IGenesisServerSettingsProvider genesisServerSettingsProvider, IApplicationSettingsProvider applicationSettingsProvider, ILogHelper logHelper)
    {
        _genesisServerAppSettings = genesisServerSettingsProvider.GetAppSettings();
        _applicationSettingsProvider = applicationSettingsProvider;
        _logHelper = logHelper;
    }

    public void Handle(IDomainEvent domainEvent)
    {
        // Changes to other settings arrive here too, because the supported list names the event
        // type rather than the setting, so they are filtered out by SettingType.
        if (domainEvent is not NetworkDeviceSettingChangedEvent eventInfo || eventInfo.SettingType != EmbryxNetworkDeviceSetting.OpenJoin)
        {
            return;
        }

        // NewValue is turned into text and parsed with bool.TryParse, which accepts true or false
        // in any letter case; a value such as 1 or yes fails, and the event is dropped without a
        // message.
        if (!bool.TryParse(eventInfo.NewValue.ToString(), out var newModeValue))
        {
            return;
        }

        var dto = new
        {
            DeviceId = eventInfo.NetworkDeviceId.ToString("D"),
            eventInfo.ExternalId,
            IsActive = newModeValue
        };
        RestHelper.SendRestMessageAsync(_genesisServerAppSettings, _applicationSettingsProvider.ReceiverServiceSettings, _logHelper, "v1/event/openjoiningmodechanged", dto);
    }

    public IEnumerable<Type> SupportedEventTypes => _supportedEventTypes.ToList();
}
