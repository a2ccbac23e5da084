/*
 * Carries a changed device setting and presents it as an OPC tag. The setting id, name, value,
 * unit enum, device hierarchy and time are stored JSON fields. The tag name, string units and
 * timestamp are derived on read. Unlike the alarm and reading names, this tag name keeps inner
 * spaces and only trims its ends.
 */
using Newtonsoft.Json;
using System;
using System.Text.Json;
using Galvinia.TraceNetCloud.Core.Utilities;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;
using Galvinia.TraceNetCloud.Dalrevik.Extensions;
using Galvinia.TraceNetCloud.Messaging.DomainEvents;
using Galvinia.TraceNetCloud.OpcServer.Domain.Interfaces;

namespace Galvinia.TraceNetCloud.OpcServer.Domain.Events
{
    public class SettingChangedEvent : ISettingChangedEvent, IOpcSetting
    {
        #region Interface ISettingChangedEvent Members

        [JsonProperty] public string DeviceAddress { get; private set; }
        [JsonProperty] public Guid DeviceId { get; private set; }
        [JsonProperty] public ushort SettingTypeId { get; private set; }
        [JsonProperty] public string SettingTypeName { get; private set; }
        [JsonProperty] public byte DeviceIndex { get; private set; }

        #region IHaveDeviceNameHierarchy Members

        [JsonProperty] public string SiteName { get; private set; }
        [JsonProperty] public string LocationName { get; private set; }
        [JsonProperty] public string BridgeName { get; private set; }
        [JsonProperty] public string PanelName { get; private set; }
        [JsonProperty] public string ControllerName { get; private set; }
        [JsonProperty] public string CircuitName { get; private set; }

        #endregion

        [JsonProperty] public string Value { get; private set; }
        [JsonProperty] public Unit Units { get; private set; }
        [JsonProperty] public DateTimeOffset OriginalEventTimestamp { get; private set; }

        #endregion Interface ISettingChangedEvent Members

        #region Interface IOpcSetting Members

        /// <summary>
        /// Dot-joins the hierarchy, setting type name and index (null for index 0). A null join
        /// result becomes an empty string so that Trim cannot throw, and only leading and trailing
        /// whitespace is removed.
        /// </summary>
        [JsonIgnore][System.Text.Json.Serialization.JsonIgnoreAttribute] public string TagName => (StringEx.Join(".", SiteName, LocationName, PanelName ?? ControllerName, CircuitName, SettingTypeName, DeviceIndex == 0 ? null : DeviceIndex.ToString()) ?? string.Empty).Trim();
        /// <summary>
        /// An explicit implementation, so the public Units stays the Unit enum for JSON, while
        /// callers holding IOpcSetting get its display text.
        /// </summary>
        [JsonIgnore][System.Text.Json.Serialization.JsonIgnore] string IOpcSetting.Units => Units.DisplayString();
        [JsonIgnore][System.Text.Json.Serialization.JsonIgnore] public string Timestamp => OriginalEventTimestamp.ToString("G");

        public string ToJson(JsonSerializerOptions options = null)
        {
            return JsonConvert.SerializeObject(this);
        }

        #endregion Interface IOpcSetting Members
    }
}
