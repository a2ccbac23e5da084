/*
 * Turns controller creation or deletion and NGC40 panel creation or deletion into addChild or
 * removeChild config messages, queued on the collector before the domain changes commit. Handle
 * first picks an Embryx id and an operation for each event type, returning early when the event
 * does not qualify. It then builds a single message. The message is routed by the Bonefish form of
 * that id, while its payload names the original Embryx ExternalId.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Galvinia.TraceNetCloud.Core.Domain.Events;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Panels;
using Galvinia.TraceNetCloud.Domain.Events.Controllers;
using Galvinia.TraceNetCloud.Domain.Events.Panels;
using Galvinia.TraceNetCloud.Dalrevik;
using Galvinia.TraceNetCloud.Dalrevik.Interfaces;
using Galvinia.TraceNetCloud.Dalrevik.Model;
using Galvinia.Util.Interfaces;

namespace Galvinia.TraceNetCloud.Command.DomainEventHandlers.PreCommit;

public class ControllerCreatedPreCommitSubscriber : IPreCommitDomainEventSubscriber
{
    private readonly IEmbryxMessageCollector _messageCollector;
    private readonly IGatewayIdProvider _gatewayIdProvider;
    private static readonly IEnumerable<Type> _supportedEventTypes = new List<Type> {
        typeof(ControllerCreatedEvent),
        typeof(ControllerDeletedEvent),
        typeof(NGC40PanelCreatedEvent),
        typeof(NGC40PanelDeletedEvent)
    };

    public ControllerCreatedPreCommitSubscriber(IEmbryxMessageCollector messageCollector, IGatewayIdProvider gatewayIdProvider)
    {
        _messageCollector = messageCollector;
        _gatewayIdProvider = gatewayIdProvider;
    }

    public void Handle(IDomainEvent domainEvent)
    {
        EmbryxId embryxId;
        string childOperation;
        switch (domainEvent)
        {
            case ControllerCreatedEvent controllerCreatedEvent:
                // Controller events only produce a message when their trigger flag is set;
                // otherwise nothing is queued.
                if (!controllerCreatedEvent.TriggerAddChild) return;
                embryxId = new EmbryxId(controllerCreatedEvent.ExternalId);
                childOperation = "addChild";
                break;
            case ControllerDeletedEvent controllerDeletedEvent:
                if (!controllerDeletedEvent.TriggerRemoveChild) return;
                embryxId = new EmbryxId(controllerDeletedEvent.ControllerExternalId);
                childOperation = "removeChild";
                break;
            case NGC40PanelCreatedEvent panelCreatedEvent:
                // A panel event is ignored unless its panel is an NGC40Panel instance.
                if (panelCreatedEvent.Panel is not NGC40Panel ngc40Panel) return;
                embryxId = new EmbryxId(ngc40Panel.ExternalId);
                childOperation = "addChild";
                break;
            case NGC40PanelDeletedEvent panelDeletedEvent:
                if (panelDeletedEvent.DeletedPanel is not NGC40Panel deletedNgc40Panel) return;
                embryxId = new EmbryxId(deletedNgc40Panel.ExternalId);
                childOperation = "removeChild";
                break;
            default:
                return;
        }

        // The payload id is the Embryx ExternalId, whereas the gateway lookup and the message's
        // object id use ToBonefishId, so the two ids in one message can differ.
        var payload = new EmbryxPayload(new { type = "device", id = embryxId.ExternalId });
        _messageCollector.EnqueueMessage(new EmbryxMessage(
            _gatewayIdProvider.GetGatewayId(embryxId.ToBonefishId().ExternalId),
            "devices",
            embryxId.ToBonefishId().ExternalId,
            "config",
            childOperation,
            JsonConvert.SerializeObject(payload)));
    }

    /// <summary>
    /// ToList gives each caller a new list, so the shared static list cannot be changed through
    /// this property.
    /// </summary>
    public IEnumerable<Type> SupportedEventTypes { get { return _supportedEventTypes.ToList(); } }
}
