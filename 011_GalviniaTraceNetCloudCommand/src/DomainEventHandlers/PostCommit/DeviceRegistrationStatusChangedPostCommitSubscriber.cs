/*
 * Sends registration status changes of controllers, circuits and sensors to a REST endpoint after
 * commit. Handle first drops any event whose full type name is not in the supported list. It then
 * takes a device id, external id and new status from whichever of the three events arrived and
 * skips an empty id. The trio is posted to v1/event/deviceregistrationchanged via
 * RestHelper.SendRestMessageAsync, using the settings read in the constructor.
 */
using System ;
using System.Collections.Generic;
using System.Linq;
using RestSharp;
using Galvinia.Logging.Interface;
using Galvinia.TraceNetCloud.Command.Helpers;
using Galvinia.TraceNetCloud.Core.Configuration.Interfaces;
using Galvinia.TraceNetCloud.Core.Domain.Events;
using Galvinia.TraceNetCloud.Domain.Events.Circuits;
using Galvinia.TraceNetCloud.Domain.Events.Controllers;
using Galvinia.TraceNetCloud.Domain.Events.Sensors;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;
using Galvinia.Util.Interfaces;

namespace Galvinia.TraceNetCloud.Command.DomainEventHandlers.PostCommit;

public class DeviceRegistrationStatusChangedPostCommitSubscriber : IPostCommitDomainEventSubscriber
{
    private readonly IApplicationSettingsProvider _applicationSettingsProvider;
    private readonly ILogHelper _logHelper;

    private readonly IAppSettings _genesisServerAppSettings;

    private static readonly IEnumerable<Type> _supportedEventTypes = new List<Type>
    {
        typeof(ControllerRegistrationStatusChangedEvent),
        typeof(CircuitRegistrationStatusChangedEvent),
        typeof(SensorRegistrationStatusChangedEvent)
    };

    public DeviceRegistrationStatusChangedPostCommitSubscriber(IGenesisServerSettingsProvider genesisServerSettingsProvider, IApplicationSettingsProvider applicationSettingsProvider, ILogHelper logHelper)
    {
        _genesisServerAppSettings = genesisServerSettingsProvider.GetAppSettings();
        _applicationSettingsProvider = applicationSettingsProvider;
        _logHelper = logHelper;
    }

    public void Handle(IDomainEvent domainEvent)
    {
        // Full type names are compared for exact equality, so a subclass of a listed event is
        // rejected here even though the switch below would match it.
        if (_supportedEventTypes.All(t => t.FullName != domainEvent.GetType().FullName))
        {
            return;
        }

        // Each arm yields the same tuple shape; the fallback arm, with an empty Guid, null and the
        // default status, is reached only if the supported list and these arms diverge.
        var (deviceId, externalId, status) = domainEvent switch
        {
            ControllerRegistrationStatusChangedEvent crEvent => (crEvent.ControllerId, crEvent.ExternalId, crEvent.NewValue),
            CircuitRegistrationStatusChangedEvent ccEvent    => (ccEvent.CircuitId, ccEvent.ExternalId, ccEvent.NewValue),
            SensorRegistrationStatusChangedEvent csEvent     => (csEvent.SensorId, csEvent.ExternalId, csEvent.NewValue),
            _                                                => (Guid.Empty, null, default)
        };

        // An empty id stops the send, whether it came from the fallback arm or was carried by the
        // event itself.
        if (deviceId == Guid.Empty)
            return;
        
        var dto = new
        {
            DeviceId = deviceId,
            ExternalId = externalId,
            NewStatus = status
        };
        RestHelper.SendRestMessageAsync(_genesisServerAppSettings,  _applicationSettingsProvider.ReceiverServiceSettings, _logHelper, "v1/event/deviceregistrationchanged", dto);        
    }

    public IEnumerable<Type> SupportedEventTypes => _supportedEventTypes.ToList();
}
