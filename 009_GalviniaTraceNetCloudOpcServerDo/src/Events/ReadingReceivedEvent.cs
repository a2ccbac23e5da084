/*
 * Carries one reading from a device and presents it as an OPC tag value. The device hierarchy,
 * reading type, index, raw device value and unit, display value and unit, and time are stored as
 * JSON fields with private setters. The OPC members are computed on read and excluded from JSON.
 * The tag name follows the same joining pattern as the alarm name, and the OPC value and units
 * take the display pair rather than the device pair.
 */
using Newtonsoft.Json;
using System;
using System.Text.Json;
using Galvinia.TraceNetCloud.Core.Utilities;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Readings;
using Galvinia.TraceNetCloud.Messaging.DomainEvents;
using Galvinia.TraceNetCloud.OpcServer.Domain.Interfaces;

namespace Galvinia.TraceNetCloud.OpcServer.Domain.Events
{
    public class ReadingReceivedEvent : IReadingReceivedEvent, IOpcReading
    {
        #region IHaveDeviceNameHierarchy Members

        [JsonProperty] public Guid DeviceId { get; private set; }

        #region Interface IHaveDeviceNameHierarchy Members

        [JsonProperty] public string SiteName { get; private set; }
        [JsonProperty] public string LocationName { get; private set; }
        [JsonProperty] public string BridgeName { get; private set; }
        [JsonProperty] public string PanelName { get; private set; }
        [JsonProperty] public string ControllerName { get; private set; }
        [JsonProperty] public string CircuitName { get; private set; }

        #endregion

        #endregion

        [JsonProperty] public string DeviceAddress { get; private set; }
        [JsonProperty] public EmbryxReadingType ReadingType { get; private set; }
        [JsonProperty] public byte DeviceIndex { get; private set; }
        [JsonProperty] public double DeviceReadingValue { get; private set; }
        [JsonProperty] public string DeviceReadingUnit { get; private set; }
        [JsonProperty] public double DisplayReadingValue { get; private set; }
        [JsonProperty] public string DisplayReadingUnit { get; private set; }
        [JsonProperty] public DateTimeOffset OriginalEventTimestamp { get; private set; }

        #region IOpcReading members

        [JsonIgnore][System.Text.Json.Serialization.JsonIgnore] public byte ReadingTypeId => (byte)ReadingType;

        /// <summary>
        /// Dot-joins site, location, panel (or controller when panel is null), circuit, reading
        /// type name and device index, then removes all spaces; index 0 passes null in place of the
        /// index.
        /// </summary>
        [JsonIgnore]
        [System.Text.Json.Serialization.JsonIgnore]
        public string TagName =>
            StringEx.Join(".", SiteName, LocationName, PanelName ?? ControllerName, CircuitName, ReadingType.ToString(),
                    DeviceIndex == 0 ? null : DeviceIndex.ToString())
                .Replace(" ", "");

        /// <summary>
        /// Exposes the display value, not DeviceReadingValue, so any conversion between the two
        /// must already be done by whoever filled the event.
        /// </summary>
        [JsonIgnore][System.Text.Json.Serialization.JsonIgnore] public double Value => DisplayReadingValue;
        [JsonIgnore][System.Text.Json.Serialization.JsonIgnore] public string Units => DisplayReadingUnit;
        /// <summary>
        /// Uses the current culture's general date/time pattern.
        /// </summary>
        [JsonIgnore][System.Text.Json.Serialization.JsonIgnore] public string Timestamp => OriginalEventTimestamp.ToString("G");

        #endregion

        /// <summary>
        /// Writes only the JsonProperty fields through Newtonsoft.
        /// </summary>
        public string ToJson(JsonSerializerOptions options = null)
        {
            return JsonConvert.SerializeObject(this);
        }
    }
}
