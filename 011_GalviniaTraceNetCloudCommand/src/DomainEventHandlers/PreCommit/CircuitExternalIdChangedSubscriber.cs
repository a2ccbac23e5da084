/*
 * Moves a circuit between controllers when its external id changes. Handle queues a removeChild
 * message for the old EmbryxId and then an addChild message for the new one, both through the same
 * local helper.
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

public class CircuitExternalIdChangedSubscriber(
    IEmbryxMessageCollector messageCollector,
    IGatewayIdProvider gatewayIdProvider) : IPreCommitDomainEventSubscriber
{
    private static readonly IEnumerable<Type> _supportedEventTypes = new List<Type>
    {
        typeof(CircuitExternalIdChangedEvent)
    };

    public void Handle(IDomainEvent domainEvent)
    {
        if (domainEvent is not CircuitExternalIdChangedEvent externalIdChangedEvent)
            return;

        // The gateway lookup and the target device both come from ToControllerId of the given id.
        // The message uses object group "devices" and subject "config", and carries the circuit's
        // own external id in the payload. No circuit check is made here, unlike in the
        // address-change subscriber.
        void EnqueueAlterControllerChildMessage(EmbryxId embryxId, string childOperation)
        {
            //we have to handle any modified Bone/Bonefish devices which are circuits
            var payload = new EmbryxPayload(new { circuit = embryxId.ExternalId });
            messageCollector.EnqueueMessage(new EmbryxMessage(
                gatewayIdProvider.GetGatewayId(embryxId.ToControllerId().ExternalId),
                "devices",
                embryxId.ToControllerId().ExternalId, "config",
                childOperation,
                JsonConvert.SerializeObject(payload)));
        }

        //remove old circuit reference
        EnqueueAlterControllerChildMessage(externalIdChangedEvent.OldEmbryxId, "removeChild");

        //add new circuit reference
        EnqueueAlterControllerChildMessage(externalIdChangedEvent.NewEmbryxId, "addChild");
    }

    public IEnumerable<Type> SupportedEventTypes => _supportedEventTypes.ToList();
}
