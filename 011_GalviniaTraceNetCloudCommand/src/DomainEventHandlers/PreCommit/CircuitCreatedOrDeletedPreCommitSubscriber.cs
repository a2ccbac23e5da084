/*
 * Tells a circuit's parent device to add or remove the circuit as a child when the circuit is
 * created or deleted. Handle picks the operation from the event type and returns early when that
 * event's trigger flag is off. Otherwise it queues one "config" message to the parent, with the
 * circuit's external id in the payload.
 */
using Newtonsoft.Json;
using Galvinia.TraceNetCloud.Core.Domain.Events;
using Galvinia.TraceNetCloud.Domain.Events.Circuits;
using Galvinia.TraceNetCloud.Dalrevik;
using Galvinia.TraceNetCloud.Dalrevik.Interfaces;
using Galvinia.TraceNetCloud.Dalrevik.Model;
using Galvinia.Util.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Galvinia.TraceNetCloud.Command.DomainEventHandlers.PreCommit;

public class CircuitCreatedOrDeletedPreCommitSubscriber(
    IEmbryxMessageCollector messageCollector,
    IGatewayIdProvider gatewayIdProvider) : IPreCommitDomainEventSubscriber
{
    private static readonly IEnumerable<Type> _supportedEventTypes = new List<Type>
    {
        typeof(CircuitCreatedEvent),
        typeof(CircuitDeletedEvent)
    };

    public void Handle(IDomainEvent domainEvent)
    {
        EmbryxId circuitEmbryxId;
        string operation;
        switch (domainEvent)
        {
            case CircuitCreatedEvent circuitCreatedEvent:
            {
                // A created circuit with TriggerAddChild false queues nothing; TriggerRemoveChild
                // plays the same role for deletions.
                if (!circuitCreatedEvent.TriggerAddChild)
                {
                    return;
                }

                circuitEmbryxId = new EmbryxId(circuitCreatedEvent.ExternalId);
                operation = "addChild";
                break;
            }
            case CircuitDeletedEvent circuitDeletedEvent:
            {
                if (!circuitDeletedEvent.TriggerRemoveChild)
                {
                    return;
                }

                circuitEmbryxId = new EmbryxId(circuitDeletedEvent.ExternalId);
                operation = "removeChild";
                break;
            }
            default:
                return;
        }


        var payload = new EmbryxPayload(new { circuit = circuitEmbryxId.ExternalId });
        
        var parentExternalId = circuitEmbryxId.ParentExternalId;
        // Unlike CircuitAddressChangedSubscriber, this looks up the gateway from the parent's
        // external id rather than the circuit's own, and the target is that same parent under
        // object group "devices".
        var message = new EmbryxMessage(

            gatewayIdProvider.GetGatewayId(parentExternalId),
            "devices",
            parentExternalId,
            "config",
            operation,
            JsonConvert.SerializeObject(payload));
        messageCollector.EnqueueMessage(message);
    }

    /// <summary>
    /// Returns a new list on each call, covering both the created and the deleted event types.
    /// </summary>
    public IEnumerable<Type> SupportedEventTypes => _supportedEventTypes.ToList();
}
