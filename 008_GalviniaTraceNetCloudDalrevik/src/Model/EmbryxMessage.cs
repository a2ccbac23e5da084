/*
 * Holds a topic-addressed message split into routing token, object group, optional external ID,
 * subject, properties, device index and suffix. The first constructor parses a received topic and
 * body. It unwraps an envelope's "data" part into Payload, then reads Payload as a key/value
 * dictionary that Value, Unit and MessageTimeStamp consult on each read. The second constructor
 * builds a message from parts. Topic is regenerated from the fields on every read, so
 * ChangeDeviceAddress also changes the topic.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Galvinia.TraceNetCloud.Core;
using Galvinia.TraceNetCloud.Core.Utilities;

namespace Galvinia.TraceNetCloud.Dalrevik.Model
{
    public class EmbryxMessage : GalviniaMessage
    {
        /// <summary>
        /// Matched against the lowercased last token, so "ACK" counts as well.
        /// </summary>
        private static readonly HashSet<string> Suffixes = new(new[] { "ack", "clear", "data" });

        public EmbryxMessage(string topic, string messageBody, long timestamp = 0, Task ack = null, Task nack = null)
            : base(topic, messageBody, timestamp, ack, nack)
        {
            UnixTimestamp = timestamp;
            Ack = ack;
            Nack = nack;

            try
            {
                // Only an envelope with non-null "data" is unwrapped:
                // {"meta":{},"data":{"value":5}} gives Payload {"value":5}. A body without "data",
                // or one that is not valid JSON, is kept as it is.
                var originalPayload = JsonConvert.DeserializeObject<EmbryxPayload>(messageBody);
                Payload = originalPayload?.Data is not null ? JsonConvert.SerializeObject(originalPayload.Data) : messageBody;
            }
            catch
            {
                Payload = messageBody;
            }

            try
            {
                // A payload that is not a JSON object, such as an array or plain text, gives an
                // empty dictionary. A JSON null gives a null Data, which is why the readers use ?.
                // on it.
                Data = JsonConvert.DeserializeObject<Dictionary<string, object>>(Payload);
            } catch {
                Data = new Dictionary<string, object>();
            }

            // Dots and slashes both separate tokens.
            // "sys.circuits.0012abcd0a01050c.temp.actual.2.data" gives routing "sys", group
            // "circuits", that ID, subject "temp", suffix "data", DeviceIndex 2 and Properties
            // "actual". Leftover property tokens are joined with no separator, so "a.b" becomes
            // "ab".
            var tokens = topic.Split('.', '/').ToList();

            RoutingToken = tokens[0];

            if (tokens.Count == 1)
                return;

            // RoutingToken is mandatory
            var i = 1;

            // With two tokens there is no third token, so reading stops after the object group.
            ObjectGroup = tokens[i++];

            // The third token is taken as the ID only if it parses as a hex long, even a short
            // one. Otherwise it becomes the Subject.
            if (i < tokens.Count && long.TryParse(tokens[i], NumberStyles.AllowHexSpecifier, null, out long deviceId))
            {
                DeviceId = deviceId;
                ExternalId = tokens[i++];
            }

            if (i >= tokens.Count)
                return;

            Subject = tokens[i++];

            // If the last token is in the suffix list, we know it is valid.
            if (Suffixes.Contains(tokens.Last().ToLowerInvariant()))
            {
                Suffix = tokens.Last();
                tokens.RemoveAt(tokens.Count - 1);
            }

            // Last token is the Device index, when present, we need to remove it
            // before we try and lift Properties out of the topic
            if (byte.TryParse(tokens.Last(), out byte index))
            {
                DeviceIndex = index;
                tokens.RemoveAt(tokens.Count - 1);
            }

            // At this point the length of tokens will dynamically adjust in length
            // depending on the message.
            Properties = string.Join(null, tokens.GetRange(i, tokens.Count - i));
        }

        /// <summary>
        /// Value becomes Payload as it is, with no envelope unwrapping. An ExternalId that is not
        /// hex leaves the all-zero default and a null DeviceId, and Suffix stays null.
        /// </summary>
        public EmbryxMessage(string System, string ObjectGroup, string ExternalId,
            string Subject, string Properties, string Value, int Index = 0)
            :base(GenerateTopic(System, ObjectGroup, ExternalId, Subject, Properties, Index), Value)
        {
            RoutingToken = System;
            this.ObjectGroup = ObjectGroup;

            long deviceId;
            if (long.TryParse(ExternalId, NumberStyles.AllowHexSpecifier, null, out deviceId))
            {
                DeviceId = deviceId;
                this.ExternalId = ExternalId;
            }

            this.Subject = Subject;
            this.Properties = Properties;
            DeviceIndex = (byte)Index;
            Payload = Value;

            try
            {
                Data = JsonConvert.DeserializeObject<Dictionary<string, object>>(Payload);
            }
            catch {
                Data = new Dictionary<string, object>();
            }
        }

        /// <summary>
        /// The all-zero default is left out of generated topics.
        /// </summary>
        public string ExternalId { get; private set; } = "0000000000000000";

        public override string Topic => this.GenerateTopic();

        public override string Payload { get; }
        public override long UnixTimestamp { get; }
        public override Task Ack { get; }
        public override Task Nack { get; }

        public string RoutingToken { get; }
        public string ObjectGroup { get; }
        public long? DeviceId { get; }
        public string Subject { get; }
        public string Properties { get; }
        public byte DeviceIndex { get; }
        public string Suffix { get; }
        public DateTimeOffset MessageTimeStamp => GetMessageTimestamp();
        public object Value => ExtractValue();
        public string Unit => ExtractUnit();

        /// <summary>
        /// The DeviceIndex line appears only when the index is non-zero.
        /// </summary>
        public override string ToString()
        {
            return DeviceIndex <= 0 ?
                 $"{nameof(RoutingToken)}: {RoutingToken}{Environment.NewLine}" +
                 $"{nameof(ObjectGroup)}: {ObjectGroup}{Environment.NewLine}" +
                 $"{nameof(ExternalId)}: {ExternalId}{Environment.NewLine}" +
                 $"{nameof(Subject)}: {Subject}{Environment.NewLine}" +
                 $"{nameof(Properties)}: {Properties}{Environment.NewLine}" +
                 $"{nameof(Value)}: {Value}{Environment.NewLine}" +
                 $"{nameof(Unit)}: {Unit}{Environment.NewLine}" +
                 $"{nameof(UnixTimestamp)}: {UnixTimestamp}{Environment.NewLine}"

            :

                 $"{nameof(RoutingToken)}: {RoutingToken}{Environment.NewLine}" +
                 $"{nameof(ObjectGroup)}: {ObjectGroup}{Environment.NewLine}" +
                 $"{nameof(ExternalId)}: {ExternalId}{Environment.NewLine}" +
                 $"{nameof(Subject)}: {Subject}{Environment.NewLine}" +
                 $"{nameof(Properties)}: {Properties}{Environment.NewLine}" +
                 $"{nameof(DeviceIndex)}: {DeviceIndex}{Environment.NewLine}" +
                 $"{nameof(Value)}: {Value}{Environment.NewLine}" +
                 $"{nameof(Unit)}: {Unit}{Environment.NewLine}" +
                 $"{nameof(UnixTimestamp)}: {UnixTimestamp}{Environment.NewLine}";
        }

        private IReadOnlyDictionary<string, object> Data { get; }

        private string GenerateTopic()
        {
            return GenerateTopic(RoutingToken, ObjectGroup, ExternalId, Subject, Properties, DeviceIndex);
        }

        /// <summary>
        /// Null or blank parts are dropped, the device index is added only above zero, and parts
        /// are always joined with dots. Example: ("sys", "devices", all-zero ID, "status", null, 0)
        /// gives "sys.devices.status".
        /// </summary>
        private static string GenerateTopic(string routingToken, string objectGroup, string externalId, string subject, string properties, int deviceIndex = 0)
        {
            var topic = new List<string>
            { routingToken, objectGroup, externalId == "0000000000000000" ? null : externalId, subject, properties };

            if (deviceIndex > 0)
            {
                topic.Add(deviceIndex.ToString());
            }
            return string.Join(".", topic.Where(o => !string.IsNullOrWhiteSpace(o)));
        }

        private object ExtractValue()
        {
            // "value" takes precedence over "state". String values go through RemoveNewlines;
            // numbers and nested objects come back as Newtonsoft produced them.
            var value = Data?.ContainsKey("value") == true ? Data["value"] : Data?.ContainsKey("state") == true ? Data["state"] : null;
            
            if(value is string)
            {
                return ((string)value).RemoveNewlines();
            }

            return value;
        }

        private string ExtractUnit()
        {
            // A missing "units" key gives an empty string; a JSON null unit gives null.
            var unit = Data?.ContainsKey("units") == true ? Data["units"] : "";
            return unit?.ToString();
        }

        private DateTimeOffset GetMessageTimestamp()
        {
            // A transport timestamp in milliseconds wins. Otherwise the body's "timestamp" is
            // parsed with EmbryxTime, and without it each read returns the current time.
            if (UnixTimestamp > 0)
            {
                return DateTimeOffset.FromUnixTimeMilliseconds(UnixTimestamp);
            }

            // If the timestamp is missing (this was added after modules and hubs shipped), return now()
            if (Data?.ContainsKey("timestamp") != true || string.IsNullOrWhiteSpace(Data["timestamp"]?.ToString()))
            {
                return DateTimeOffset.UtcNow;
            }

            return EmbryxTime.ParseEmbryxTime(Data["timestamp"].ToString());
        }

        /// <summary>
        /// Changes this instance in place and returns it. DeviceId keeps the value parsed earlier.
        /// </summary>
        public EmbryxMessage ChangeDeviceAddress(DeviceAddress newAddress)
        {
            ExternalId = newAddress;
            return this;
        }
    }
}
