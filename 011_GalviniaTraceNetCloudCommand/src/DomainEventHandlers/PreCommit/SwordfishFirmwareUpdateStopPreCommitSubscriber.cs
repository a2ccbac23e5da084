/*
 * Stops a firmware update on a gateway by queuing update/stop messages before commit. The gateway
 * id is taken directly from the event, with no provider lookup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Galvinia.TraceNetCloud.Core.Domain.Events;
using Galvinia.TraceNetCloud.Domain.Events.Firmware;
using Galvinia.TraceNetCloud.Dalrevik.Model;
using Galvinia.Util.Interfaces;

namespace Galvinia.TraceNetCloud.Command.DomainEventHandlers.PreCommit
{
    public class SwordfishFirmwareUpdateStopPreCommitSubscriber : IPreCommitDomainEventSubscriber
    {
        private readonly IEmbryxMessageCollector _messageCollector;

        private static readonly IEnumerable<Type> _supportedEventTypes = new List<Type>
        {
            typeof(SwordfishFirmwareUpdateStoppedEvent)
        };

        public SwordfishFirmwareUpdateStopPreCommitSubscriber(IEmbryxMessageCollector messageCollector)
        {
            _messageCollector = messageCollector;
        }

        public void Handle(IDomainEvent domainEvent)
        {
            if(domainEvent is not SwordfishFirmwareUpdateStoppedEvent e)
            {
                return;
            }

            // The two payloads hold the same value. The first is wrapped in EmbryxPayload, and the
            // second is a bare object that serializes to {"value":true}.
            var payload = new EmbryxPayload(new EmbryxPayloadData { Value = true });
            var payload2 = new { value = true };

            // Both messages go to the same gateway with the same subject and operation. They
            // differ only in payload shape and are queued in this order.
            _messageCollector.EnqueueMessage(new EmbryxMessage(e.GatewayId, "update", null, 
                            "stop", null, JsonConvert.SerializeObject(payload)));
            _messageCollector.EnqueueMessage(new EmbryxMessage(e.GatewayId, "update", null,
                            "stop", null, JsonConvert.SerializeObject(payload2)));
        }

        /// <summary>
        /// ToList gives each caller a new list, so the shared static list cannot be changed through
        /// this property.
        /// </summary>
        public IEnumerable<Type> SupportedEventTypes { get { return _supportedEventTypes.ToList(); } }
    }
}
