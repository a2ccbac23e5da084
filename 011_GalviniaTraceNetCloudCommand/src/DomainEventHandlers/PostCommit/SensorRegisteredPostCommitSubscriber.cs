/*
 * Queues a configuration message for a sensor once its registration status becomes Configured.
 * Handle ignores other events and other status values. For Configured, it builds an EmbryxMessage
 * from the gateway id and object group derived from the sensor's external id. The message body is
 * JSON holding an empty UpdateConfig object and State Configured. The message goes to the message
 * collector rather than to a REST call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Galvinia.TraceNetCloud.Core.Domain.Events;
using Galvinia.TraceNetCloud.Domain.Events.Sensors;
using Galvinia.TraceNetCloud.Dalrevik;
using Galvinia.TraceNetCloud.Dalrevik.Interfaces;
using Galvinia.TraceNetCloud.Dalrevik.Model;
using Galvinia.Util.Interfaces;

namespace Galvinia.TraceNetCloud.Command.DomainEventHandlers.PostCommit;

public class SensorRegisteredPostCommitSubscriber : IPostCommitDomainEventSubscriber
{
    private readonly IEmbryxMessageCollector _embryxMessageCollector;
    private readonly IGatewayIdProvider _gatewayIdProvider;
    private static readonly IEnumerable<Type> _supportedEventTypes = new List<Type>
    {
        typeof(SensorRegistrationStatusChangedEvent)
    };

    public SensorRegisteredPostCommitSubscriber(IEmbryxMessageCollector embryxMessageCollector, IGatewayIdProvider gatewayIdProvider)
    {
        _embryxMessageCollector = embryxMessageCollector;
        _gatewayIdProvider = gatewayIdProvider;
    }

    public void Handle(IDomainEvent domainEvent)
    {
        // Any other event type yields null and returns, so nothing is queued.
        var eventInfo = domainEvent as SensorRegistrationStatusChangedEvent;
        if(eventInfo == null)
        {
            return;
        }

        // Send an 'UpdateConfig' Embryx message when the registration status is configured.
        if (eventInfo.NewValue == Dalrevik.Enumerations.DeviceRegistrationStatus.Configured)
        {
            // Newtonsoft serializes this as {"UpdateConfig":{},"State":"Configured"}, with the
            // member names kept as written.
            var commandData = new { UpdateConfig = new { }, State = "Configured" };
            var message = new EmbryxMessage(_gatewayIdProvider.GetGatewayId(eventInfo.ExternalId), EmbryxIdHelper.GetObjectGroup(eventInfo.ExternalId),
                eventInfo.ExternalId, "config", "status", JsonConvert.SerializeObject(commandData));
            _embryxMessageCollector.EnqueueMessage(message);
        }
    }

    public IEnumerable<Type> SupportedEventTypes => _supportedEventTypes.ToList();
}
