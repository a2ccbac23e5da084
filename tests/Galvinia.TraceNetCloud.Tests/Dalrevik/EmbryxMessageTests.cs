/*
 * Builds EmbryxMessage values from a topic and a body and checks how the constructor splits the
 * topic into routing token, object group, external id, subject, properties, device index and
 * suffix, and how it reads value, units and timestamp from the JSON body. The cases cover a dotted
 * topic with a hex id, a slash-separated topic without one, a two-token topic with an empty body,
 * and a body that is not JSON.
 */
using Galvinia.TraceNetCloud.Dalrevik.Model;
using Xunit;

namespace Galvinia.TraceNetCloud.Tests.Dalrevik;

public class EmbryxMessageTests
{
    [Fact]
    public void A_device_topic_is_parsed_into_its_parts()
    {
        var message = new EmbryxMessage(
            "site01.circuits.0123abcd14210501.readings.temperature.2.data",
            "{\"meta\":{},\"data\":{\"value\":21.5,\"units\":\"degC\",\"timestamp\":\"2024-03-01_10:20:30.000\"}}");

        Assert.Equal("site01", message.RoutingToken);
        Assert.Equal("circuits", message.ObjectGroup);
        Assert.Equal("0123abcd14210501", message.ExternalId);
        // DeviceId is the external id read as hexadecimal, so the text 0123abcd14210501 becomes
        // the long 0x0123abcd14210501.
        Assert.Equal(0x0123abcd14210501L, message.DeviceId);
        Assert.Equal("readings", message.Subject);
        Assert.Equal("temperature", message.Properties);
        Assert.Equal(2, message.DeviceIndex);
        Assert.Equal("data", message.Suffix);
        Assert.Equal(21.5, Convert.ToDouble(message.Value));
        Assert.Equal("degC", message.Unit);
        // The body's timestamp separates date and time with an underscore and is read as UTC,
        // giving a zero offset.
        Assert.Equal(new DateTimeOffset(2024, 3, 1, 10, 20, 30, TimeSpan.Zero), message.MessageTimeStamp);
    }

    [Fact]
    public void A_topic_without_an_external_id_takes_the_third_token_as_subject_and_joins_the_properties()
    {
        var message = new EmbryxMessage("gw01/system/config/mqtt/port", "{\"value\":\"1883\"}");

        Assert.Equal("gw01", message.RoutingToken);
        Assert.Equal("system", message.ObjectGroup);
        Assert.Null(message.DeviceId);
        // Without a hex id in the topic, ExternalId still comes back as sixteen zeros while
        // DeviceId stays null.
        Assert.Equal("0000000000000000", message.ExternalId);
        Assert.Equal("config", message.Subject);
        // With no id, the third token 'config' becomes the subject and the remaining tokens 'mqtt'
        // and 'port' are joined without a separator into 'mqttport', which also appears in the
        // rebuilt dotted Topic.
        Assert.Equal("mqttport", message.Properties);
        Assert.Equal(0, message.DeviceIndex);
        Assert.Null(message.Suffix);
        Assert.Equal("1883", message.Value);
        Assert.Equal("gw01.system.config.mqttport", message.Topic);
    }

    [Fact]
    public void A_two_token_topic_with_an_empty_body_still_builds_a_message()
    {
        var message = new EmbryxMessage("gw01.system", "");

        Assert.Equal("system", message.ObjectGroup);
        Assert.Null(message.Subject);
        // With no body timestamp, the message time falls back to the current time, checked here to
        // lie within the last minute.
        Assert.True(message.MessageTimeStamp > DateTimeOffset.UtcNow.AddMinutes(-1));
    }

    [Fact]
    public void A_body_that_is_not_json_is_kept_as_the_payload_with_no_value()
    {
        var message = new EmbryxMessage("site01.devices.0123abcd00000000.status.heartbeat", "available");

        Assert.Equal("available", message.Payload);
        Assert.Null(message.Value);
        Assert.Equal("heartbeat", message.Properties);
    }
}
