/*
 * Queues a device message for a network-device setting change. Handle reads the setting's metadata
 * attribute and skips read-only settings. It then converts the requested value, using the old
 * setting unit, into message data and queues it with the attribute's topic subject and property
 * plus the device index.
 */
using Newtonsoft.Json;
using Galvinia.TraceNetCloud.Core.Domain.Events;
using Galvinia.TraceNetCloud.Core.Extensions;
using Galvinia.TraceNetCloud.Domain.Events.NetworkDevices;
using Galvinia.TraceNetCloud.Dalrevik;
using Galvinia.TraceNetCloud.Dalrevik.Interfaces;
using Galvinia.TraceNetCloud.Dalrevik.Model;
using Galvinia.Util.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Galvinia.TraceNetCloud.Command.DomainEventHandlers.PreCommit;

public class BridgeSettingChangedPreCommitSubscriber(
    IEmbryxMessageCollector messageCollector,
    IGatewayIdProvider gatewayIdProvider)
    : IPreCommitDomainEventSubscriber
{
    private static readonly IEnumerable<Type> _supportedEventTypes = new List<Type> { typeof(BridgeSettingChangeRequestedEvent) };

    public IEnumerable<Type> SupportedEventTypes => _supportedEventTypes.ToList();

    public void Handle(IDomainEvent domainEvent)
    {
        // Acts on any NetworkDeviceSettingChangeRequestedEvent, and any other event returns
        // without queuing anything.
        if (domainEvent is not NetworkDeviceSettingChangeRequestedEvent settingChangedEvent) return;
        
        var attribute = settingChangedEvent.SettingType.GetAttributeOfType<Dalrevik.Attributes.EmbryxSettingMetadataAttribute>();

        // A setting marked ReadOnly produces no message at all.
        if (attribute.Permission == Dalrevik.Enumerations.Settings.SettingPermission.ReadOnly) return;
        
        //Note: We don't set TriggerAlert for network devices

        var messageData = attribute.ToEmbryxMessageData(settingChangedEvent.RequestedValue, settingChangedEvent.OldSettingUnit);

        var state = new EmbryxPayload(messageData);
        // A null TopicProperty is sent as an empty string, and the gateway and object group both
        // come from the event's external id.
        messageCollector.EnqueueMessage(new EmbryxMessage(
            gatewayIdProvider.GetGatewayId(settingChangedEvent.ExternalId),
            EmbryxIdHelper.GetObjectGroup(settingChangedEvent.ExternalId),
            settingChangedEvent.ExternalId, 
            attribute.TopicSubject, attribute.TopicProperty ?? "", JsonConvert.SerializeObject(state), settingChangedEvent.DeviceIndex));
    }
}
