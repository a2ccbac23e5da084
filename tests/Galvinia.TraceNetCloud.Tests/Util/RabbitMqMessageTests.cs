/*
 * Checks how ToGalviniaMessage picks the message type from a RabbitMqMessage's topic. A
 * GenesisServer domain-event topic and a six-part device topic are each mapped, and a
 * GenesisServer topic of another kind is refused with an ArgumentException.
 */
using Galvinia.TraceNetCloud.Dalrevik.Model;
using Galvinia.Util.RabbitMQ;
using Xunit;

namespace Galvinia.TraceNetCloud.Tests.Util;

public class RabbitMqMessageTests
{
    [Fact]
    public void DomainEventTopic_BecomesGenesisServerDomainEventMessage()
    {
        var rabbitMessage = new RabbitMqMessage
        {
            Topic = "GenesisServer.v1.DomainEvent.ControllerDeletedEvent",
            Data = "{\"ControllerId\":\"5\"}",
            Timestamp = 1700000000123
        };

        // The segment after DomainEvent becomes DomainEventName; Data and Timestamp pass through
        // unchanged as Payload and UnixTimestamp.
        var message = Assert.IsType<GenesisServerDomainEventMessageV1>(rabbitMessage.ToGalviniaMessage());

        Assert.Equal("ControllerDeletedEvent", message.DomainEventName);
        Assert.Equal("{\"ControllerId\":\"5\"}", message.Payload);
        Assert.Equal(1700000000123, message.UnixTimestamp);
    }

    [Fact]
    public void DeviceTopic_BecomesEmbryxMessage()
    {
        var rabbitMessage = new RabbitMqMessage
        {
            Topic = "site1.circuits.00000000000000AB.settings.maintainTemperature.2",
            Data = "{\"value\":\"12.5\",\"units\":\"C\"}"
        };

        // The segments map in order to site, object group, external id, subject and property, with
        // the trailing 2 as DeviceIndex; value and units come from the JSON in Data.
        var message = Assert.IsType<EmbryxMessage>(rabbitMessage.ToGalviniaMessage());

        Assert.Equal("site1", message.RoutingToken);
        Assert.Equal("circuits", message.ObjectGroup);
        Assert.Equal("00000000000000AB", message.ExternalId);
        Assert.Equal("settings", message.Subject);
        Assert.Equal("maintainTemperature", message.Properties);
        Assert.Equal(2, message.DeviceIndex);
        Assert.Equal("12.5", message.Value);
        Assert.Equal("C", message.Unit);
    }

    [Fact]
    public void GenesisServerTopicThatIsNoDomainEvent_IsRejected()
    {
        var rabbitMessage = new RabbitMqMessage
        {
            Topic = "GenesisServer.v1.services.online.SettingReceiver",
            Data = "{}"
        };

        // A topic that starts like a domain event but has no DomainEvent segment is not turned
        // into any message.
        Assert.Throws<ArgumentException>(() => rabbitMessage.ToGalviniaMessage());
    }
}
