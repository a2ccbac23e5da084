/*
 * Re-registers a circuit when its serial number changes, queuing removeChild for the old EmbryxId
 * before addChild for the new one.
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

public class CircuitSerialNumberChangedSubscriber(
    IEmbryxMessageCollector messageCollector,
    IGatewayIdProvider gatewayIdProvider) : IPreCommitDomainEventSubscriber
{
    private static readonly IEnumerable<Type> _supportedEventTypes = new List<Type>
    {
        typeof(CircuitSerialNumberChangedEvent)
    };

    public void Handle(IDomainEvent domainEvent)
    {
        if (domainEvent is not CircuitSerialNumberChangedEvent addressChangedEvent) return;

        // The gateway is found from ToControllerId of the id, but the message targets
        // ToBonefishId, so routing and addressing come from two different conversions of the same
        // id. Object group is "devices" and subject is "config". The payload holds the circuit's
        // external id, and no circuit check is made.
        void EnqueueAlterControllerChildMessage(EmbryxId embryxId, string childOperation)
        {
            //we have to handle any modified Bone/Bonefish devices which are circuits
            var payload = new EmbryxPayload(new { circuit = embryxId.ExternalId });
            messageCollector.EnqueueMessage(new EmbryxMessage(
                gatewayIdProvider.GetGatewayId(embryxId.ToControllerId().ExternalId),
                "devices",
                embryxId.ToBonefishId().ExternalId, "config",
                childOperation,
                JsonConvert.SerializeObject(payload)));
        }

        //remove old circuit reference
        EnqueueAlterControllerChildMessage(addressChangedEvent.OldEmbryxId, "removeChild");

        //add new circuit reference
        EnqueueAlterControllerChildMessage(addressChangedEvent.NewEmbryxId, "addChild");
    }

    /// <summary>
    /// A new list is returned on each call.
    /// </summary>
    public IEnumerable<Type> SupportedEventTypes => _supportedEventTypes.ToList();
}
