/*
 * Starts a firmware update on a gateway by queuing an update/apply message before commit. The
 * payload carries the file name, the event's Name as primaryGateway, and the 64-bit firmware
 * string. The gateway id is taken straight from the event, not looked up through a provider.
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
    public class SwordfishFirmwareUpdateStartedPreCommitSubscriber : IPreCommitDomainEventSubscriber
    {
        private readonly IEmbryxMessageCollector _messageCollector;
        private static readonly IEnumerable<Type> _supportedEventTypes = new List<Type>
        {
            typeof(SwordfishFirmwareUpdateStartedEvent)
        };

        public SwordfishFirmwareUpdateStartedPreCommitSubscriber(IEmbryxMessageCollector messageCollector)
        { 
            _messageCollector = messageCollector;
        }

        public void Handle(IDomainEvent domainEvent)
        {
            if(domainEvent is not SwordfishFirmwareUpdateStartedEvent e)
            {
                return;
            }

            // These property names become the JSON keys of the message, so renaming them changes
            // what the receiver gets.
            var payload = new EmbryxPayload(new { name = e.FileName, primaryGateway = e.Name, firmware64bit = e.Firmware64bitString });

            _messageCollector.EnqueueMessage(new EmbryxMessage(e.GatewayId, "update", null, 
                            "apply", null, JsonConvert.SerializeObject(payload)));
        }

        public IEnumerable<Type> SupportedEventTypes { get { return _supportedEventTypes.ToList(); } }
    }
}
