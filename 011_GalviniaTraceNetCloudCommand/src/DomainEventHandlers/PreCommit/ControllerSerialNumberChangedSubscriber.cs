/*
 * Handles a controller serial number change by queuing two config messages before commit:
 * removeChild for the old Embryx id, then addChild for the new one. Both are built by a local
 * function. It produces the same devices/config message as the controller creation handler, with
 * gateway and object id taken from the Bonefish form of the id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Galvinia.TraceNetCloud.Core.Domain.Events;
using Galvinia.TraceNetCloud.Domain.Events.Controllers;
using Galvinia.TraceNetCloud.Dalrevik.Interfaces;
using Galvinia.TraceNetCloud.Dalrevik.Model;
using Galvinia.Util.Helpers;
using Galvinia.Util.Interfaces;

namespace Galvinia.TraceNetCloud.Command.DomainEventHandlers.PreCommit;

public class ControllerSerialNumberChangedSubscriber : IPreCommitDomainEventSubscriber
{
    private readonly IEmbryxMessageCollector _messageCollector;
    private readonly IGatewayIdProvider _gatewayIdProvider;
    private static readonly IEnumerable<Type> _supportedEventTypes = new List<Type> {
        typeof(ControllerSerialNumberChangedEvent),
    };

    public ControllerSerialNumberChangedSubscriber(IEmbryxMessageCollector messageCollector, IGatewayIdProvider gatewayIdProvider)
    {
        _messageCollector = messageCollector;
        _gatewayIdProvider = gatewayIdProvider;
    }

    public void Handle(IDomainEvent domainEvent)
    {
        // The gateway lookup and object id use ToBonefishId, while the payload keeps the plain
        // Embryx ExternalId as the child id.
        void EnqueueAlterBonefishChildMessage(EmbryxId embryxId, string childOperation)
        {
            var payload = new EmbryxPayload(new { type = "device", id = embryxId.ExternalId });
            _messageCollector.EnqueueMessage(new EmbryxMessage(
                _gatewayIdProvider.GetGatewayId(embryxId.ToBonefishId().ExternalId),
                "devices",
                embryxId.ToBonefishId().ExternalId,
                "config",
                childOperation,
                JsonConvert.SerializeObject(payload)));
        }

        if (domainEvent is not ControllerSerialNumberChangedEvent controllerSerialNumberChangedEvent) return;
        // Removal is queued before addition, so the collector holds the old child's removeChild
        // ahead of the new child's addChild.
        EnqueueAlterBonefishChildMessage(controllerSerialNumberChangedEvent.OldEmbryxId, "removeChild");
        EnqueueAlterBonefishChildMessage(controllerSerialNumberChangedEvent.NewEmbryxId, "addChild");
    }

    public IEnumerable<Type> SupportedEventTypes { get { return _supportedEventTypes.ToList(); } }
}
