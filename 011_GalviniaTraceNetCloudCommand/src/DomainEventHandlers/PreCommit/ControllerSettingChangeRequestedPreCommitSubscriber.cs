/*
 * Sends a requested controller setting change as a message queued before commit. The
 * EmbryxSettingMetadataAttribute on the setting type drives the whole flow. It drops read-only
 * settings, converts the requested value and unit into payload data, and supplies the topic
 * subject and topic property. The ExternalId supplies the gateway and object group, and the
 * event's DeviceIndex travels with the message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Galvinia.TraceNetCloud.Core.Domain.Events;
using Galvinia.TraceNetCloud.Core.Extensions;
using Galvinia.TraceNetCloud.Domain.Events.Controllers;
using Galvinia.TraceNetCloud.Dalrevik;
using Galvinia.TraceNetCloud.Dalrevik.Attributes;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;
using Galvinia.TraceNetCloud.Dalrevik.Interfaces;
using Galvinia.TraceNetCloud.Dalrevik.Model;
using Galvinia.Util.Interfaces;

namespace Galvinia.TraceNetCloud.Command.DomainEventHandlers.PreCommit;

public class ControllerSettingChangeRequestedPreCommitSubscriber : IPreCommitDomainEventSubscriber
{
    private readonly IEmbryxMessageCollector _messageCollector;
    private readonly IGatewayIdProvider _gatewayIdProvider;
    private static readonly IEnumerable<Type> _supportedEventTypes = new List<Type> {
        typeof(ControllerSettingChangeRequestedEvent)
    };

    public ControllerSettingChangeRequestedPreCommitSubscriber(IEmbryxMessageCollector messageCollector, IGatewayIdProvider gatewayIdProvider)
    {
        _messageCollector = messageCollector;
        _gatewayIdProvider = gatewayIdProvider;
    }

    public void Handle(IDomainEvent domainEvent)
    {
        if (domainEvent is not ControllerSettingChangeRequestedEvent settingChangeEvent) return;

        // The attribute is used without a null check, so every setting type reaching this handler
        // needs EmbryxSettingMetadataAttribute on it.
        var metaData = settingChangeEvent.SettingType.GetAttributeOfType<EmbryxSettingMetadataAttribute>();
        if(metaData.Permission == SettingPermission.ReadOnly)
        {
            return;
        }

        // ToEmbryxMessageData does the conversion, so the payload format depends on the setting
        // type's metadata and not on this handler.
        var payload = new EmbryxPayload(metaData.ToEmbryxMessageData(settingChangeEvent.RequestedValue, settingChangeEvent.Unit));

        // Unlike handlers that pass 0 or nothing, this one passes the event's DeviceIndex as the
        // last argument.
        _messageCollector.EnqueueMessage(new EmbryxMessage(_gatewayIdProvider.GetGatewayId(settingChangeEvent.ExternalId), EmbryxIdHelper.GetObjectGroup(settingChangeEvent.ExternalId),
            settingChangeEvent.ExternalId, metaData.TopicSubject, metaData.TopicProperty, JsonConvert.SerializeObject(payload), settingChangeEvent.DeviceIndex)); 
    }

    public IEnumerable<Type> SupportedEventTypes { get { return _supportedEventTypes.ToList(); } }
}
