/*
 * Narrows Genesis server messages to the DomainEvent type. The base constructor checks application
 * and version, and this one checks the third topic part, while the fourth names the event.
 * FromDomainEvent builds "GenesisServer.v1.DomainEvent." plus the event's runtime type name and
 * serialises the event with ToJson.
 */
using System;
using System.Threading.Tasks;
using Galvinia.TraceNetCloud.Core.Domain.Events;

namespace Galvinia.TraceNetCloud.Dalrevik.Model;

public class GenesisServerDomainEventMessageV1 : GenesisServerMessageV1
{
    protected const string MessageTypeName = "DomainEvent";

    public GenesisServerDomainEventMessageV1(string topic, string payload, long timestamp = 0,
        Task ack = null, Task nack = null)
        : base(topic, payload, timestamp, ack, nack)
    {
        var messageTypeName = SplitTopic(topic).Item3;
        if(!MessageTypeName.Equals(messageTypeName, StringComparison.InvariantCultureIgnoreCase))
            throw new ArgumentException("Invalid topic: " + topic, nameof(topic));

        // A zero timestamp is replaced with the current UTC time in milliseconds.
        UnixTimestamp = timestamp == 0 ? DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() : timestamp;
    }

    public override long UnixTimestamp { get; }

    public string DomainEventName => ObjectTypeName;

    public static GenesisServerDomainEventMessageV1 FromDomainEvent(IDomainEvent value)
    {
        return new GenesisServerDomainEventMessageV1($"{ApplicationName}.{Version}.{MessageTypeName}.{value.GetType().Name}", value.ToJson());
    }
}
