/*
 * Turns a clear-alarm request into a queued device message, following the same steps as the
 * acknowledge subscriber but with the topic property ending in "clear". The event's alarm type
 * string, a positive device index and "clear" are joined with dots, and the value true is wrapped
 * as the payload.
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

public class ClearAlarmRequestedPreCommitSubscriber(
    IEmbryxMessageCollector messageCollector,
    IGatewayIdProvider gatewayIdProvider)
    : IPreCommitDomainEventSubscriber
{
    private static readonly IEnumerable<Type> _supportedEventTypes = new List<Type>
    {
        typeof(ClearAlarmRequestedEvent)
    };

    public void Handle(IDomainEvent domainEvent)
    {
        if (domainEvent is not ClearAlarmRequestedEvent clearRequestedEvent)
            return;

        var alarmType = clearRequestedEvent.Type == Dalrevik.Enumerations.Alarms.EmbryxAlarmType.None
            ? null
            : clearRequestedEvent.Type.ToEmbryxString();
        // Empty parts are filtered out. With type None and DeviceIndex 0 the property is just
        // "clear", and with index 5 it becomes "5.clear".
        var topicProperty = string.Join(".",
            new[] { alarmType, clearRequestedEvent.DeviceIndex > 0 ? clearRequestedEvent.DeviceIndex.ToString() : null, "clear" }
                .Where(s => !s.IsNullOrEmpty()));

        var timestampedValue = new EmbryxTimestampedValue(true);
        var state = new EmbryxPayload(timestampedValue);

        // The message uses subject "alarms", with gateway and object group derived from the
        // event's external id.
        messageCollector.EnqueueMessage(new EmbryxMessage(
            gatewayIdProvider.GetGatewayId(clearRequestedEvent.ExternalId),
            EmbryxIdHelper.GetObjectGroup(clearRequestedEvent.ExternalId),
            clearRequestedEvent.ExternalId, "alarms",
            topicProperty,
            JsonConvert.SerializeObject(state)));
    }

    public IEnumerable<Type> SupportedEventTypes => _supportedEventTypes.ToList();
}
