/*
 * Holds one device's alarm state change and presents it as an OPC alarm record. The stored data is
 * the device's site-to-circuit name hierarchy, the alarm type and state, the user, the comment and
 * the original time. Only those stored properties are JSON fields, and each has a private setter
 * that Newtonsoft can fill through JsonProperty. Every OPC property is recomputed on each read
 * from the stored values and is left out of both Newtonsoft and System.Text.Json output. Category,
 * sub-condition, condition and message come from the alarm type's enum name, while activity,
 * severity and acknowledgement come from the alarm state.
 */
using Newtonsoft.Json;
using System;
using System.Text.Json;
using Galvinia.TraceNetCloud.Core.Utilities;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Alarms;
using Galvinia.TraceNetCloud.Messaging.DomainEvents;
using Galvinia.TraceNetCloud.OpcServer.Domain.Interfaces;
using static Galvinia.TraceNetCloud.Core.Extensions.StringExtensions;

namespace Galvinia.TraceNetCloud.OpcServer.Domain.Events
{
    public class AlarmStateUpdatedEvent : IAlarmStateUpdatedEvent, IOpcAlarmEvent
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

        [JsonProperty] public EmbryxAlarmType AlarmType { get; private set; }
        [JsonProperty] public EmbryxAlarmState AlarmState { get; private set; }
        [JsonProperty] public byte DeviceIndex { get; private set; }
        [JsonProperty] public string UserName { get; private set; }
        [JsonProperty] public string Comment { get; private set; }
        [JsonProperty] public DateTimeOffset OriginalEventTimestamp { get; private set; }

        #region IOpcAlarmEvent members

        [JsonIgnore][System.Text.Json.Serialization.JsonIgnoreAttribute] public byte AlarmTypeId => (byte)AlarmType;

        /// <summary>
        /// Dot-joins site, location, panel (or controller when panel is null), circuit, alarm type
        /// name and device index, then removes every space from the result; an index of 0 passes
        /// null in place of the index. The bridge name is not used here, and panel wins over
        /// controller, whereas Source prefers controller.
        /// </summary>
        [JsonIgnore]
        [System.Text.Json.Serialization.JsonIgnoreAttribute]
        public string FullyQualifiedAlarmName =>
            StringEx.Join(".", SiteName, LocationName, PanelName ?? ControllerName, CircuitName, AlarmType.ToString(),
                    DeviceIndex == 0 ? null : DeviceIndex.ToString())
                .Replace(" ", "");

        [JsonIgnore][System.Text.Json.Serialization.JsonIgnoreAttribute] public string Area => LocationName;

        /// <summary>
        /// Picks the most specific non-null level of the hierarchy, from circuit up to site; if
        /// every name is null it yields null.
        /// </summary>
        [JsonIgnore][System.Text.Json.Serialization.JsonIgnoreAttribute] public string Source => CircuitName ?? ControllerName ?? PanelName ?? BridgeName ?? LocationName ?? SiteName;
        /// <summary>
        /// Offsets the enum's numeric value by 9000, so a type whose value is 4 gives category
        /// 9004.
        /// </summary>
        [JsonIgnore][System.Text.Json.Serialization.JsonIgnoreAttribute] public int CategoryId => 9000 + (int)AlarmType;
        /// <summary>
        /// Deletes every case-sensitive occurrence of Low, High and Trip anywhere in the type name,
        /// so a name such as PressureHigh becomes Pressure.
        /// </summary>
        [JsonIgnore][System.Text.Json.Serialization.JsonIgnoreAttribute] public string CategoryName => AlarmType.ToString().Replace("Low", "").Replace("High", "").Replace("Trip", "");

        /// <summary>
        /// Inactive alarms read just Normal; active ones combine the sub-condition with the
        /// category name in sentence form.
        /// </summary>
        [JsonIgnore]
        [System.Text.Json.Serialization.JsonIgnoreAttribute]
        public string Message => Active ? $"Warning: {SubCondition} {CategoryName.ToSentence()}" : "Normal";

        /// <summary>
        /// Only the Normal state gets severity 1; every other state gets 500.
        /// </summary>
        [JsonIgnore]
        [System.Text.Json.Serialization.JsonIgnoreAttribute]
        public short Severity => AlarmState == EmbryxAlarmState.Normal ? (short)1 : (short)500;

        /// <summary>
        /// Maps the sub-condition to a prefix: Low gives Under plus the category, both High and
        /// Trip give Over, and any other leftover gives the bare category name.
        /// </summary>
        [JsonIgnore]
        [System.Text.Json.Serialization.JsonIgnoreAttribute]
        public string Condition
        {
            get
            {
                return SubCondition switch
                {
                    "Low" => $"Under{CategoryName}",
                    "High" => $"Over{CategoryName}",
                    "Trip" => $"Over{CategoryName}",
                    _ => $"{CategoryName}"
                };
            }
        }

        /// <summary>
        /// Whatever remains of the type name after the category name is deleted, so PressureHigh
        /// minus Pressure leaves High; Condition and Message both depend on this.
        /// </summary>
        [JsonIgnore][System.Text.Json.Serialization.JsonIgnoreAttribute] public string SubCondition => AlarmType.ToString().Replace(CategoryName, "");
        [JsonIgnore][System.Text.Json.Serialization.JsonIgnoreAttribute] public string Quality => "Good";
        [JsonIgnore][System.Text.Json.Serialization.JsonIgnoreAttribute] public bool Enabled => true;
        /// <summary>
        /// Any state other than Normal counts as active, including acknowledged ones.
        /// </summary>
        [JsonIgnore][System.Text.Json.Serialization.JsonIgnoreAttribute] public bool Active => AlarmState != EmbryxAlarmState.Normal;
        /// <summary>
        /// A Normal (inactive) alarm counts as acknowledged, since only the Active (unacknowledged) state clears
        /// this flag.
        /// </summary>
        [JsonIgnore][System.Text.Json.Serialization.JsonIgnoreAttribute] public bool Acknowledged => AlarmState != EmbryxAlarmState.Active;
        /// <summary>
        /// Formatted with the current culture's general date/time pattern, so the text depends on
        /// the host's culture; AckTimestamp reuses this string.
        /// </summary>
        [JsonIgnore][System.Text.Json.Serialization.JsonIgnoreAttribute] public string EventTimestamp => OriginalEventTimestamp.ToString("G");
        /// <summary>
        /// The three Ack fields carry the user, time and comment of this event whenever the state
        /// is not Active (unacknowledged), including Normal.
        /// </summary>
        [JsonIgnore][System.Text.Json.Serialization.JsonIgnoreAttribute] public string AckedBy => AlarmState != EmbryxAlarmState.Active ? UserName : null;
        [JsonIgnore][System.Text.Json.Serialization.JsonIgnoreAttribute] public string AckTimestamp => AlarmState != EmbryxAlarmState.Active ? EventTimestamp : null;
        [JsonIgnore][System.Text.Json.Serialization.JsonIgnoreAttribute] public string AckComment => AlarmState != EmbryxAlarmState.Active ? Comment : null;

        #endregion IOpcAlarmEvent members

        /// <summary>
        /// Uses Newtonsoft, so the JsonProperty attributes decide what is written and the computed
        /// OPC properties are skipped.
        /// </summary>
        public string ToJson(JsonSerializerOptions options = null)
        {
            return JsonConvert.SerializeObject(this);
        }
    }
}
