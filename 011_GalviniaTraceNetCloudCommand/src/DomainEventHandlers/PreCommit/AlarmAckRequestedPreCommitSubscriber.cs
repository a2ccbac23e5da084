/*
 * Turns an alarm-acknowledge request into a queued device message. Handle ignores any event that
 * is not an AlarmAckRequestedEvent, builds a dotted topic property ending in "ack", wraps the
 * value true in a payload and adds the message to the injected collector instead of sending it
 * itself.
 */
using Newtonsoft.Json;
using Galvinia.TraceNetCloud.Core.Domain.Events;
using Galvinia.TraceNetCloud.Domain.Events.Alarms;
using Galvinia.TraceNetCloud.Dalrevik;
using Galvinia.TraceNetCloud.Dalrevik.Extensions;
using Galvinia.TraceNetCloud.Dalrevik.Interfaces;
using Galvinia.TraceNetCloud.Dalrevik.Model;
using Galvinia.Util.Interfaces;
using ServiceStack;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Galvinia.TraceNetCloud.Command.DomainEventHandlers.PreCommit;

public class AlarmAckRequestedPreCommitSubscriber(
    IEmbryxMessageCollector messageCollector,
    IGatewayIdProvider gatewayIdProvider)
    : IPreCommitDomainEventSubscriber
{
    private static readonly IEnumerable<Type> _supportedEventTypes = new List<Type>
    {
        typeof(AlarmAckRequestedEvent)
    };

    public void Handle(IDomainEvent domainEvent)
    {
        if (domainEvent is not AlarmAckRequestedEvent ackRequestedEvent)
            return;

        var alarmType = ackRequestedEvent.Type == Dalrevik.Enumerations.Alarms.EmbryxAlarmType.None
            ? null
            : ackRequestedEvent.Type.ToEmbryxString();

        // Null or empty parts are dropped before joining. With type None and DeviceIndex 2 the
        // property is "2.ack", and with type None and index 0 it is just "ack".
        var topicProperty = string.Join(".",
            new[] { alarmType, ackRequestedEvent.DeviceIndex > 0 ? ackRequestedEvent.DeviceIndex.ToString() : null, "ack" }
                .Where(s => !s.IsNullOrEmpty()));

        var timestampedValue = new EmbryxTimestampedValue(true);
        var payload = new EmbryxPayload(timestampedValue);


        // The message goes under subject "alarms", and both the gateway and the object group are
        // derived from the event's external id.
        messageCollector.EnqueueMessage(
            new EmbryxMessage(gatewayIdProvider.GetGatewayId(ackRequestedEvent.ExternalId),
                EmbryxIdHelper.GetObjectGroup(ackRequestedEvent.ExternalId), ackRequestedEvent.ExternalId, "alarms",
                topicProperty, JsonConvert.SerializeObject(payload)));
    }

    /// <summary>
    /// Returns a fresh copy on each call, so callers cannot change the static list.
    /// </summary>
    public IEnumerable<Type> SupportedEventTypes => _supportedEventTypes.ToList();
}
