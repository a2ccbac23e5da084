/*
 * Forwards firmware update progress and completion events to a REST endpoint after commit. Handle
 * returns early for anything but the two supported event types. It flattens the event's
 * FirmwareUpdateProgress into an anonymous payload together with the device and external ids. The
 * payload goes to v1/event/firmwareUpdateProgressChanged through RestHelper.SendRestMessageAsync,
 * using the server settings read in the constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RestSharp;
using Galvinia.Logging.Interface;
using Galvinia.TraceNetCloud.Command.Helpers;
using Galvinia.TraceNetCloud.Core.Configuration.Interfaces;
using Galvinia.TraceNetCloud.Core.Domain.Events;
using Galvinia.TraceNetCloud.Domain.Events.Firmware;
using Galvinia.Util.Interfaces;

namespace Galvinia.TraceNetCloud.Command.DomainEventHandlers.PostCommit;

public class FirmwareUpdateProgressChangedPostCommitSubscriber : IPostCommitDomainEventSubscriber
{
    private readonly IApplicationSettingsProvider _applicationSettingsProvider;
    private readonly ILogHelper _logHelper;
    private readonly IAppSettings _genesisServerAppSettings;
    private static readonly IEnumerable<Type> _supportedEventTypes = new List<Type>
    {
        typeof(FirmwareUpdateProgressReportedEvent),
        typeof(DeviceFirmwareUpdateCompletedEvent)
    };

    public FirmwareUpdateProgressChangedPostCommitSubscriber(IGenesisServerSettingsProvider genesisServerSettingsProvider, IApplicationSettingsProvider applicationSettingsProvider, ILogHelper logHelper)
    {
        _applicationSettingsProvider = applicationSettingsProvider;
        _logHelper = logHelper;
        _genesisServerAppSettings = genesisServerSettingsProvider.GetAppSettings();
    }

    public void Handle(IDomainEvent domainEvent)
    {
        // Only the two matched types get past this guard, so the empty-object arm of the switch
        // below is not reached.
        if (domainEvent is not FirmwareUpdateProgressReportedEvent && domainEvent is not DeviceFirmwareUpdateCompletedEvent)
        {
            return;
        }

        var client = new RestClient(_genesisServerAppSettings.RestUrl);
        _logHelper.LogTrace($"Created client: {client}");
        
        // Both arms build members with identical names and order, so the receiver gets one shape
        // for progress and completion. VersionNumber is renamed FirmwareVersion, and Status is
        // sent as its enum name via ToString. FirmwareUpdateProgress must not be null on either
        // event, because its members are read without a check.
        object dto = domainEvent switch
        {
            FirmwareUpdateProgressReportedEvent reportEvent when reportEvent != null => new {reportEvent.DeviceId, reportEvent.ExternalId
                                                    , reportEvent.FirmwareUpdateProgress.Progress
                                                    , reportEvent.FirmwareUpdateProgress.UpdateStartedDate, FirmwareVersion = reportEvent.FirmwareUpdateProgress.VersionNumber, UpdateStatus = reportEvent.FirmwareUpdateProgress.Status.ToString()},
            
            DeviceFirmwareUpdateCompletedEvent completedEvent when completedEvent != null => new { completedEvent.DeviceId, completedEvent.ExternalId
                                                    , completedEvent.FirmwareUpdateProgress.Progress
                                                    , completedEvent.FirmwareUpdateProgress.UpdateStartedDate, FirmwareVersion = completedEvent.FirmwareUpdateProgress.VersionNumber, UpdateStatus = completedEvent.FirmwareUpdateProgress.Status.ToString()},
            _ => new { }
        };
        RestHelper.SendRestMessageAsync(_genesisServerAppSettings, _applicationSettingsProvider.ReceiverServiceSettings, _logHelper, "v1/event/firmwareUpdateProgressChanged", dto);
    }

    public IEnumerable<Type> SupportedEventTypes => _supportedEventTypes.ToList();
}
