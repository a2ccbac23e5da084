/*
 * Holds a received broker delivery and turns it into a GalviniaMessage. The topic prefix alone
 * decides which message type is built, and the acknowledge and fail tasks are handed on to it.
 */
using System;
using System.Threading.Tasks;
using Galvinia.TraceNetCloud.Dalrevik.Model;

namespace Galvinia.Util.RabbitMQ
{
    public class RabbitMqMessage
    {
        public string Topic { get; set; }
        public long Timestamp { get; set; }
        public string Data { get; set; }
        public ulong DeliveryTag { get; set; }
        /// <summary>
        /// Passed unchanged to the built message so its handler can settle the delivery.
        /// </summary>
        public Task Acknowledge { get; set; }
        public Task Fail { get; set; }

        public GalviniaMessage ToGalviniaMessage()
        {
            // Topics beginning "GenesisServer.v1" become domain event messages; every other topic
            // becomes an EmbryxMessage.
            if (Topic.StartsWith("GenesisServer.v1"))
            {
                return ToGenesisServerV1Message();
            }
            
            return ToEmbryxMessage();
        }
        
        private EmbryxMessage ToEmbryxMessage()
        {
            return new EmbryxMessage(Topic, Data, Timestamp, Acknowledge, Fail);
        }
        
        private GenesisServerDomainEventMessageV1 ToGenesisServerV1Message()
        {
            return new GenesisServerDomainEventMessageV1(Topic, Data, Timestamp, Acknowledge, Fail);
        }
        
        /// <summary>
        /// Lists topic, timestamp and data only; the delivery tag and tasks are left out.
        /// </summary>
        public override string ToString()
        {
            return 
                $"{nameof(Topic)}: {Topic}{Environment.NewLine}" +
                $"{nameof(Timestamp)}: {Timestamp}{Environment.NewLine}" +
                $"{nameof(Data)}: {Data}{Environment.NewLine}";
        }
    }
}
