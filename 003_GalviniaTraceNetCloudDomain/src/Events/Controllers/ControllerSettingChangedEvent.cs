/*
 * Records a controller setting change that has taken effect. It holds the setting enum, old and
 * new value strings, a unit string and a device index, and it exposes them under extra names
 * through computed properties. Location names from site down to circuit stay unset until
 * SetDeviceNameHierarchy copies them in from an IHaveDeviceNameHierarchy. Units turns the raw unit
 * string into the Unit enum. ToSettingChangeMessage builds an anonymous object from the same data.
 */
using System;
using Galvinia.TraceNetCloud.Core.Extensions;
using Galvinia.TraceNetCloud.Domain.Interfaces;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;
using Galvinia.TraceNetCloud.Dalrevik.Extensions;
using Galvinia.TraceNetCloud.Messaging;
using Galvinia.TraceNetCloud.Messaging.DomainEvents;

namespace Galvinia.TraceNetCloud.Domain.Events.Controllers
{
    public class ControllerSettingChangedEvent
        : DomainEventBase<ControllerSettingChangedEvent>, ICreateSettingChangeMessage, ISettingChangedEvent
    {
        public ControllerSettingChangedEvent(Guid controllerId, string controllerName, string externalId,
            EmbryxControllerSetting settingType, string oldValue, string newValue, string unit, byte deviceIndex)
        {
            ControllerId = controllerId;
            ControllerName = controllerName;
            ExternalId = externalId;
            SettingType = settingType;
            OldValue = oldValue;
            NewValue = newValue;
            Unit = unit;
            DeviceIndex = deviceIndex;
        }

        public Guid ControllerId { get; }
        /// <summary>
        /// These names stay null until SetDeviceNameHierarchy runs. ControllerName starts with the
        /// constructor's value and is overwritten by that call.
        /// </summary>
        public string SiteName { get; private set; }
        public string LocationName { get; private set; }
        public string BridgeName { get; private set; }
        public string PanelName { get; private set; }
        public string ControllerName { get; private set; }
        public string CircuitName { get; private set; }

        public string DeviceType => "Controller";

        public string ExternalId { get; }

        /// <summary>
        /// DeviceAddress, DeviceId and Value return ExternalId, ControllerId and NewValue under
        /// other names.
        /// </summary>
        public string DeviceAddress => ExternalId;

        public Guid DeviceId => ControllerId;

        /// <summary>
        /// Casts the setting enum to ushort, giving its numeric value.
        /// </summary>
        public ushort SettingTypeId => (ushort)SettingType;

        public string SettingTypeName => SettingType.ToString();

        public EmbryxControllerSetting SettingType { get; }

        public string OldValue { get; }

        public string NewValue { get; }

        public string Unit { get; }

        public byte DeviceIndex { get; }

        public string Value => NewValue;

        /// <summary>
        /// First tries the unit string as an enum name or number, then tries TryDescriptionToEnum,
        /// and otherwise yields default(Unit), the enum's zero value. Enum.TryParse also accepts
        /// digits, so "5" becomes value 5 even if no member has it.
        /// </summary>
        public Unit Units =>
            Enum.TryParse<Unit>(Unit, out Dalrevik.Enumerations.Unit unitsType) == true
                ? unitsType
                : Unit.TryDescriptionToEnum<Unit>(out unitsType)
                    ? unitsType
                    : default(Dalrevik.Enumerations.Unit);

        /// <summary>
        /// Captured once when the event is created, so every read returns the same time.
        /// </summary>
        public DateTimeOffset OriginalEventTimestamp { get; } = DateTimeOffset.UtcNow;

        /// <summary>
        /// CurrentValue and RequestedValue both carry NewValue, and OldValue is not included in the
        /// message.
        /// </summary>
        public object ToSettingChangeMessage()
        {
            return new
            {
                DeviceId = ControllerId,
                DeviceName = ControllerName,
                DeviceType,
                ExternalId,
                SettingType = SettingType.ToString(),
                Unit = Unit.ToDisplayUnit(),
                CurrentValue = NewValue,
                RequestedValue = NewValue
            };
        }

        /// <summary>
        /// A null hierarchy or any null name becomes an empty string, so after this call none of
        /// the six names is null.
        /// </summary>
        internal void SetDeviceNameHierarchy(IHaveDeviceNameHierarchy deviceNameHierarchy)
        {
            SiteName = deviceNameHierarchy?.SiteName ?? string.Empty;
            LocationName = deviceNameHierarchy?.LocationName ?? string.Empty;
            BridgeName = deviceNameHierarchy?.BridgeName ?? string.Empty;
            PanelName = deviceNameHierarchy?.PanelName ?? string.Empty;
            ControllerName = deviceNameHierarchy?.ControllerName ?? string.Empty;
            CircuitName = deviceNameHierarchy?.CircuitName ?? string.Empty;
        }
    }
}
