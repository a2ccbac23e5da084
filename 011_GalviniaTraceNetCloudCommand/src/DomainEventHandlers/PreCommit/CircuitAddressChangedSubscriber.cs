/*
 * Re-parents a circuit on its controllers when its address changes. Handle maps the event to old
 * and new EmbryxIds. The local helper then checks each one and queues removeChild for the old
 * address, followed by addChild for the new one. The helper throws when an id is not a circuit, so
 * a bad old address queues nothing, while a bad new address leaves the removeChild message already
 * queued.
 */
using Newtonsoft.Json;
using Galvinia.TraceNetCloud.Core.Domain.Events;
using Galvinia.TraceNetCloud.Core.Exceptions;
using Galvinia.TraceNetCloud.Domain.Events.Circuits;
using Galvinia.TraceNetCloud.Dalrevik;
using Galvinia.TraceNetCloud.Dalrevik.Interfaces;
using Galvinia.TraceNetCloud.Dalrevik.Model;
using Galvinia.Util.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Galvinia.TraceNetCloud.Command.DomainEventHandlers.PreCommit;

public class CircuitAddressChangedSubscriber(
    IEmbryxMessageCollector messageCollector,
    IGatewayIdProvider gatewayIdProvider) : IPreCommitDomainEventSubscriber
{
    private static readonly IEnumerable<Type> _supportedEventTypes = new List<Type>
    {
        typeof(CircuitAddressChangedEvent)
    };

    public void Handle(IDomainEvent domainEvent)
    {
        // Both event types carry old and new addresses under different property names; they are
        // mapped to the same pair here. Only CircuitAddressChangedEvent is subscribed, as
        // CircuitExternalIdChangedSubscriber handles the external-id change.
        EmbryxId oldDeviceAddress;
        EmbryxId newDeviceAddress;
        // Both locals are assigned in every matched case, and any other event returns before the
        // helper runs.
        switch (domainEvent)
        {
            case CircuitAddressChangedEvent addressChangedEvent:
                oldDeviceAddress = new EmbryxId(addressChangedEvent.OldExternalId);
                newDeviceAddress = new EmbryxId(addressChangedEvent.NewExternalId);
                break;
            case CircuitExternalIdChangedEvent externalIdChangedEvent:
                oldDeviceAddress = new EmbryxId(externalIdChangedEvent.OldDeviceAddress);
                newDeviceAddress = new EmbryxId(externalIdChangedEvent.NewDeviceAddress);
                break;
            default:
                return;
        }

        // Each message is routed by the gateway of the circuit itself but targets the circuit's
        // parent device. It uses object group "devices" and subject "config", and the payload
        // holds the circuit's external id.
        void EnqueueAlterControllerChildMessage(EmbryxId deviceAddress, string childOperation)
        {
            if (!deviceAddress.IsCircuit())
            {
                throw new TraceNetCloudException($"Invalid Circuit Device Address (External Id) - {deviceAddress}");
            }

            var payload = new EmbryxPayload(new { circuit = deviceAddress.ExternalId });
            messageCollector.EnqueueMessage(new EmbryxMessage(

                gatewayIdProvider.GetGatewayId(deviceAddress.ExternalId),
                "devices",
                deviceAddress.ParentExternalId,
                "config",
                childOperation,
                JsonConvert.SerializeObject(payload)));
        }

        // Removal is queued before addition, so the collector holds the old link's removal first.
        EnqueueAlterControllerChildMessage(oldDeviceAddress, "removeChild");
        EnqueueAlterControllerChildMessage(newDeviceAddress, "addChild");
    }

    public IEnumerable<Type> SupportedEventTypes => _supportedEventTypes.ToList();
}
