/*
 * Pushes DuoRtd configuration to a circuit before commit: either the RTD count for the circuit, or
 * the RTD address at a given index. Each event resolves metadata from its setting type, then fills
 * a circuit address, a topic property and a string payload value. Both events share one message
 * build that uses the "settings" subject and device index 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Galvinia.TraceNetCloud.Core.Domain.Events;
using Galvinia.TraceNetCloud.Core.Extensions;
using Galvinia.TraceNetCloud.Domain.Events.Alarms;
using Galvinia.TraceNetCloud.Domain.Events.Panels;
using Galvinia.TraceNetCloud.Domain.Events.Sensors;
using Galvinia.TraceNetCloud.Dalrevik;
using Galvinia.TraceNetCloud.Dalrevik.Attributes;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Alarms;
using Galvinia.TraceNetCloud.Dalrevik.Interfaces;
using Galvinia.TraceNetCloud.Dalrevik.Model;
using Galvinia.Util.Interfaces;

namespace Galvinia.TraceNetCloud.Command.DomainEventHandlers.PreCommit;
public class DuoRtdMappingPreCommitSubscriber : IPreCommitDomainEventSubscriber
{
    private readonly IEmbryxMessageCollector _messageCollector;
    private readonly IGatewayIdProvider _gatewayIdProvider;
    private static readonly IEnumerable<Type> _supportedEventTypes = new List<Type> {
        typeof(DuoRtdCountEvent),
        typeof(DuoRtdMappedEvent),
    };

    public DuoRtdMappingPreCommitSubscriber(IEmbryxMessageCollector messageCollector, IGatewayIdProvider gatewayIdProvider)
    {
        _messageCollector = messageCollector;
        _gatewayIdProvider = gatewayIdProvider;
    }

    public IEnumerable<Type> SupportedEventTypes { get { return _supportedEventTypes.ToList(); } }

    public void Handle(IDomainEvent domainEvent)
    {
        // This guard matches the switch's default arm, so unsupported events return before any
        // state is set up.
        if(domainEvent is not DuoRtdCountEvent && domainEvent is not DuoRtdMappedEvent)
        {
            return;
        }
        var circuitAddress = "";
        var topicProperty = "";
        var payloadValue = "";

        EmbryxSettingMetadataAttribute? metaData = null;

        switch (domainEvent)
        {
            case DuoRtdCountEvent rtdCountEvent:
                // The attribute must be present on the setting type, because its TopicProperty is
                // read straight away.
                metaData = rtdCountEvent.SettinType.GetAttributeOfType<EmbryxSettingMetadataAttribute>();
                circuitAddress = rtdCountEvent.CircuitAddress;
                topicProperty = metaData.TopicProperty!;
                payloadValue = rtdCountEvent.RtdCount.ToString();
                break;
            case DuoRtdMappedEvent rtdMappedEvent:
                metaData = rtdMappedEvent.SettinType.GetAttributeOfType<EmbryxSettingMetadataAttribute>();
                circuitAddress = rtdMappedEvent.CircuitAddress;
                // The index is appended to the base property; for example, a TopicProperty of
                // "rtd" with Index 3 gives "rtd.3".
                topicProperty = string.Join(".", metaData.TopicProperty!, rtdMappedEvent.Index.ToString());
                payloadValue = rtdMappedEvent.RtdAddress.ToString();
                break;
            default:
                return;
        }

        // These values carry no unit, so String.Empty is passed in the unit position.
        var payload = new EmbryxPayload(metaData.ToEmbryxMessageData(payloadValue, String.Empty));

        // The same circuit address serves as the gateway lookup key, as the source of the object
        // group, and as the object id.
        _messageCollector.EnqueueMessage(new EmbryxMessage(_gatewayIdProvider.GetGatewayId(circuitAddress), EmbryxIdHelper.GetObjectGroup(circuitAddress),
            circuitAddress, "settings", topicProperty, JsonConvert.SerializeObject(payload), 0));
    }

} // DuoRtdMappingPreCommitSubscriber
