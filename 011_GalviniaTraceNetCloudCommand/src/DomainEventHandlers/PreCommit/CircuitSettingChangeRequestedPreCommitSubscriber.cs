/*
 * Sends a requested circuit setting to the device and then updates the controller's alarm data.
 * Handle reads the setting's metadata attribute and skips read-only settings. It queues a message
 * built from the requested server-unit value and its unit, then passes the event to
 * CircuitSettingTransmogrifier.TransmogrifyHighAlarm with the controller repository.
 */
using Newtonsoft.Json;
using Galvinia.TraceNetCloud.Command.Helpers;
using Galvinia.TraceNetCloud.Core.Database;
using Galvinia.TraceNetCloud.Core.Domain.Events;
using Galvinia.TraceNetCloud.Core.Extensions;
using Galvinia.TraceNetCloud.Domain.Events.Circuits;
using Galvinia.TraceNetCloud.Domain.Repositories;
using Galvinia.TraceNetCloud.Dalrevik;
using Galvinia.TraceNetCloud.Dalrevik.Interfaces;
using Galvinia.TraceNetCloud.Dalrevik.Model;
using Galvinia.Util.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Galvinia.TraceNetCloud.Command.DomainEventHandlers.PreCommit;

public class CircuitSettingChangeRequestedPreCommitSubscriber(
    IEmbryxMessageCollector messageCollector,
    IGatewayIdProvider gatewayIdProvider,
    IControllerRepository controllerRepository,
    IConnectionStringProvider connectionStringProvider)
    : IPreCommitDomainEventSubscriber
{
    private static readonly IEnumerable<Type> _supportedEventTypes = new List<Type> { typeof(CircuitSettingChangeRequestedEvent) };

    public IEnumerable<Type> SupportedEventTypes => _supportedEventTypes.ToList();

    public void Handle(IDomainEvent domainEvent)
    {
        if (domainEvent is not CircuitSettingChangeRequestedEvent settingChangedEvent) return;

        var attribute = settingChangedEvent.SettingType.GetAttributeOfType<Dalrevik.Attributes.EmbryxSettingMetadataAttribute>();

        // Returning here also skips the TransmogrifyHighAlarm call below, so neither the message
        // nor that step runs for read-only settings.
        if (attribute.Permission == Dalrevik.Enumerations.Settings.SettingPermission.ReadOnly) return;

        var state = new EmbryxPayload(attribute.ToEmbryxMessageData(settingChangedEvent.RequestedServerUnitValue.Value, settingChangedEvent.RequestedServerUnitValue.Unit));

        // Addressing matches the bridge subscriber. Gateway and object group come from the
        // external id, the topic comes from the attribute with a null property sent as an empty
        // string, and the device index is passed as well.
        messageCollector.EnqueueMessage(new EmbryxMessage(
            gatewayIdProvider.GetGatewayId(settingChangedEvent.ExternalId),
            EmbryxIdHelper.GetObjectGroup(settingChangedEvent.ExternalId),
            settingChangedEvent.ExternalId, 
            attribute.TopicSubject, attribute.TopicProperty ?? "", JsonConvert.SerializeObject(state), settingChangedEvent.DeviceIndex));
        
        
        // Runs only after the message has been queued.
        CircuitSettingTransmogrifier.TransmogrifyHighAlarm(settingChangedEvent, controllerRepository);
    }
}
