/*
 * Abstract circuit entity that holds a circuit's identity, its external address, its reported
 * settings (grouped by setting type and then by device index), and its attached current,
 * ground-current and temperature sensors plus an optional limiter controller. Each mutator
 * compares the incoming value with current state and returns early when nothing would change;
 * otherwise it updates the property and raises one or more domain events. UpdateSetting is the
 * request path: it validates, applies the write adjustment, converts units and then applies
 * non-Embryx, name and process-tag settings at once, or raises a change-requested event.
 * AddSetting is the reporting path and raises setting-changed events. Nothing in this class adds
 * to _settings after construction, so both paths compare against the settings given to the
 * constructor. Address and context changes are pushed down into every attached sensor.
 */
using System.Linq;
using Newtonsoft.Json;
using ServiceStack;
using Galvinia.TraceNetCloud.Core.Constants;
using Galvinia.TraceNetCloud.Core.Domain;
using Galvinia.TraceNetCloud.Core.Exceptions;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Controllers;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Sensors;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Settings;
using Galvinia.TraceNetCloud.Domain.Events.Circuits;
using Galvinia.TraceNetCloud.Domain.Events.Devices;
using Galvinia.TraceNetCloud.Domain.Interfaces;
using Galvinia.TraceNetCloud.Domain.ValueObjects;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings.Values;
using Galvinia.TraceNetCloud.Dalrevik.Extensions;
using Galvinia.TraceNetCloud.Dalrevik.Helper;
using Galvinia.TraceNetCloud.Dalrevik.Model;
using UnitValue = Galvinia.TraceNetCloud.Domain.ValueObjects.UnitValue;


namespace Galvinia.TraceNetCloud.Domain.Entities.Configuration.Circuits
{
    /// <summary>
    /// Subclasses supply only CircuitType; all change logic and event raising lives here.
    /// </summary>
    public abstract class CircuitBase : DomainEntityBase, IDomainEntity, IRenamable
    {
        [JsonIgnore, System.Text.Json.Serialization.JsonIgnore]
        protected abstract DeviceType CircuitType { get; }

        private readonly List<RTD> _temperatureSensors = new List<RTD>();
        /// <summary>
        /// Two-level lookup: setting type, then device index to the setting held for that index.
        /// </summary>
        private readonly Dictionary<EmbryxCircuitSetting, Dictionary<byte, CircuitSetting>> _settings;
        [JsonIgnore, System.Text.Json.Serialization.JsonIgnore]
        private Dictionary<EmbryxCircuitSetting, byte[]> DeviceIndexes { get; set; } = new();

        /// <summary>
        /// Null settings or a null sensor list become empty collections. Duplicate device indexes
        /// under one setting type make ToDictionary throw, so each (setting, index) pair must be
        /// unique.
        /// </summary>
        protected CircuitBase(Guid circuitId, Guid controllerId, string circuitName, int circuitNumber, string externalId, IEnumerable<CircuitSetting> settings, CurrentSensor currentSensor, GroundCurrentSensor groundCurrentSensor, IEnumerable<RTD> temperatureSensors, ControllerBase limiterDevice, string processTagName, DeviceRegistrationStatus registrationStatus, bool isAvailable)
        {
            CircuitId = circuitId;
            ControllerId = controllerId;
            CircuitName = circuitName;
            CircuitNumber = circuitNumber;
            ExternalId = externalId;
            // For settings SerialNumber@0, SerialNumber@1 and PowerState@0 this yields
            // {SerialNumber: {0, 1}, PowerState: {0}}.
            _settings = settings?.GroupBy(o => o.Setting).ToDictionary(o => o.Key, o => o.ToDictionary(a => a.DeviceIndex));

            // When settings is null the ?. chain above yields null; later TryGetValue calls depend
            // on this non-null fallback.
            _settings ??= new();
            CurrentSensor = currentSensor;
            GroundCurrentSensor = groundCurrentSensor;
            // Copies the sensors into the private list, so later changes to the caller's sequence
            // are not seen.
            _temperatureSensors.AddRange(temperatureSensors?.ToList() ?? new List<RTD>());
            LimiterDevice = limiterDevice;

            ProcessTagName = processTagName;
            RegistrationStatus = registrationStatus;
            IsAvailable = isAvailable;
        }

        public Guid CircuitId { get; }

        public string CircuitName { get; private set; }

        public int CircuitNumber { get; private set; }

        public string ExternalId { get; private set; }

        public DeviceRegistrationStatus RegistrationStatus { get; private set; }

        public bool IsAvailable { get; private set; }

        /// <summary>
        /// Null when no limiter is attached; SetLimiter compares through this id, not the object
        /// reference.
        /// </summary>
        public Guid? LimiterId => LimiterDevice?.ControllerId;
        public Guid ControllerId { get; }
        public string ProcessTagName { get; private set; }

        [JsonIgnore, System.Text.Json.Serialization.JsonIgnore]
        public IDictionary<EmbryxCircuitSetting, Dictionary<byte, CircuitSetting>> Settings => _settings;

        [JsonIgnore, System.Text.Json.Serialization.JsonIgnore]
        public CurrentSensor CurrentSensor { get; }

        [JsonIgnore, System.Text.Json.Serialization.JsonIgnore]
        public GroundCurrentSensor GroundCurrentSensor { get; }

        [JsonIgnore, System.Text.Json.Serialization.JsonIgnore]
        public IEnumerable<RTD> TemperatureSensors => _temperatureSensors;

        [JsonIgnore, System.Text.Json.Serialization.JsonIgnore]
        public ControllerBase LimiterDevice { get; private set; }

        /// <summary>
        /// Reads only device index 0 of the PowerState setting. A missing entry, a missing index 0,
        /// or a value Enum.TryParse rejects all give Disabled, e.g. CurrentValue "" gives Disabled.
        /// Because AddSetting does not write _settings, this value does not change within a single
        /// AddSetting call.
        /// </summary>
        [JsonIgnore, System.Text.Json.Serialization.JsonIgnore]
        protected CircuitPowerStateSetting PowerState
        {
            get
            {
                if (!Settings.TryGetValue(EmbryxCircuitSetting.PowerState, out var dictionary))
                {
                    return CircuitPowerStateSetting.Disabled;
                }
                    

                if (!dictionary.TryGetValue(0, out var circuitPowerStateSetting))
                {
                    return CircuitPowerStateSetting.Disabled;
                }

                return Enum.TryParse<CircuitPowerStateSetting>(circuitPowerStateSetting.CurrentValue, out var result) ? result : CircuitPowerStateSetting.Disabled;
            }
        }

        public void SetDeviceIndexes(Dictionary<EmbryxCircuitSetting, byte[]> deviceIndexes)
        {
            DeviceIndexes = deviceIndexes;
        }

        /// <summary>
        /// Passing a limiter with the same ControllerId, or null when none is set, does nothing.
        /// The event carries the old and the new controller ids, either of which may be null.
        /// </summary>
        public void SetLimiter(ControllerBase newLimiter)
        {
            if (LimiterId == newLimiter?.ControllerId)
                return;

            var oldLimiter = LimiterDevice;
            LimiterDevice = newLimiter;
            RaiseEvent(new CircuitLimiterChangedEvent(CircuitId, oldLimiter?.ControllerId, LimiterDevice?.ControllerId));
        }

        /// <summary>
        /// Sensors are moved to the new serial number first, then the circuit's own ExternalId is
        /// rebuilt from the parsed id. The early return compares only the serial part of the
        /// current ExternalId.
        /// </summary>
        public virtual void ChangeSerialNumber(BridgeSerialNumber serialNumber)
        {
            var oldExternalId = new EmbryxId(ExternalId);
            if (oldExternalId.SerialNumber == serialNumber)
                return;

            CurrentSensor?.ChangeSerialNumber(serialNumber);
            GroundCurrentSensor?.ChangeSerialNumber(serialNumber);
            foreach (var rtd in TemperatureSensors)
                rtd.ChangeSerialNumber(serialNumber);

            var newExternalId = oldExternalId.ChangeSerialNumber(serialNumber);
            ExternalId = newExternalId.ExternalId;
            RaiseEvent(new CircuitSerialNumberChangedEvent(CircuitId, oldExternalId, newExternalId));
        }

        /// <summary>
        /// Compares the raw strings, but stores the ExternalId of the parsed EmbryxId instead of
        /// the argument. Unlike ChangeDeviceAddress, this leaves the sensors' ids unchanged.
        /// </summary>
        public virtual void ChangeExternalId(string newExternalId)
        {
            if (ExternalId == newExternalId)
                return;

            var oldExternalId = new EmbryxId(ExternalId);

            var externalId = new EmbryxId(newExternalId);

            ExternalId = externalId.ExternalId;
            RaiseEvent(new CircuitExternalIdChangedEvent(CircuitId, oldExternalId, externalId));
        }

        /// <summary>
        /// A null address, or one whose length is not exactly 16, throws before any state changes.
        /// </summary>
        public virtual void ChangeAddress(string newAddress)
        {
            if (newAddress?.Length != 16)
                throw new TraceNetCloudException($"Invalid device address: {newAddress}");

            if (ExternalId == newAddress)
                return;

            // If an address-change event is still pending, its OldExternalId is kept. Changing A
            // to B and then B to C before the events are taken therefore reports A to C.
            // SingleOrDefault needs at most one such pending event.
            var oldExternalId = GetPendingEvents(false).OfType<CircuitAddressChangedEvent>().Select(o => o.OldExternalId).SingleOrDefault() ?? ExternalId;
            ExternalId = newAddress;

            // The parent address comes from the earliest old address, not from the new one.
            var parentAddress = oldExternalId.GetParentExternalId();

            RaiseOrReplaceEvent(new CircuitAddressChangedEvent(CircuitId, parentAddress, oldExternalId, newAddress));
        }

        /// <summary>
        /// Without force, returns when the stored value and unit string for this setting and device
        /// index already match. With force, that lookup is skipped, so events are raised even for
        /// an unchanged value.
        /// </summary>
        public virtual void AddSetting(EmbryxCircuitSetting settingType, string newValue, Unit serverUnit, Unit displayUnit, byte deviceIndex, bool force = false)
        {
            if (!Enum.IsDefined(typeof(EmbryxCircuitSetting), settingType))
                throw new NotSupportedException($"The provided Circuit Setting type is undefined: {settingType}");

            CircuitSetting oldValue = null;
            if (!force && _settings.TryGetValue(settingType, out var dictionary))
            {
                if (dictionary.TryGetValue(deviceIndex,out oldValue))
                {
                    if (oldValue?.CurrentValue == newValue && oldValue?.Unit == serverUnit.ServerString())
                    {
                        return;
                    }
                }
            }

            // Gives a placeholder when no stored setting exists or force skipped the lookup, so
            // the reads of oldValue.CurrentValue below cannot meet null.
            oldValue ??= new CircuitSetting(settingType, "", "", null, deviceIndex);

            switch (settingType)
            {
                // Name and ProcessTag are handed to Rename and ChangeProcessTag, which raise their
                // own setting-changed events, so this method returns without raising another.
                case EmbryxCircuitSetting.Name:
                    Rename(newValue, force);
                    return;
                case EmbryxCircuitSetting.ProcessTag:
                    ChangeProcessTag(newValue, force);
                    return;
            }

            // The T2000 map is the attached card's serial number. Same power rule as in
            // UpdateSetting: map "0" turns power off, and a first mapping
            // while off turns it to Auto. These nested AddSetting calls raise their own change
            // events before the map event.
            if (settingType == EmbryxCircuitSetting.SerialNumber)
            {
                if (newValue == "0")
                {
                    AddSetting(EmbryxCircuitSetting.PowerState, CircuitPowerStateSetting.Disabled.ToString(), Unit.None, Unit.None, 0);
                }
                else if ((oldValue.CurrentValue ?? "0") == "0" && PowerState == CircuitPowerStateSetting.Disabled)
                {
                    AddSetting(EmbryxCircuitSetting.PowerState, CircuitPowerStateSetting.Enabled.ToString(), Unit.None, Unit.None, 0);
                }

                RaiseEvent(new T2000CircuitMapChangedEvent(CircuitId, oldValue.CurrentValue, newValue));
            }

            // Raised for every other setting, and after the map event for SerialNumber.
            RaiseEvent(new CircuitSettingChangedEvent(CircuitId, CircuitName, ExternalId, settingType, oldValue.CurrentValue, newValue, serverUnit, displayUnit, deviceIndex));
        }

        /// <summary>
        /// AddSetting after the value passes the setting's own input check.
        /// </summary>
        public void AddSettingWithValidation(EmbryxCircuitSetting settingType, string newValue, Unit serverUnit, Unit displayUnit, byte deviceIndex)
        {
            // AddSetting is reached only if ValidateInput returns.
            settingType.EmbryxSettingMetadata().ValidateInput(newValue);
            AddSetting(settingType, newValue, serverUnit, displayUnit, deviceIndex);
        }

        /// <summary>
        /// Validates and normalises the requested value, converts units when the stored unit
        /// differs, and applies or requests the change.
        /// </summary>
        public virtual void UpdateSetting(EmbryxCircuitSetting settingType, UnitValue newSetting, byte deviceIndex = 0)
        {
            if (!Enum.IsDefined(typeof(EmbryxCircuitSetting), settingType))
                throw new NotSupportedException($"The provided Circuit Setting type is undefined: {settingType}");

            var newValue = newSetting.Value;
            var newUnit = newSetting.Unit;
            var metaData = settingType.EmbryxSettingMetadata();
            // Format string for rounding, e.g. DecimalPrecision 2 gives "F2".
            var decimalFormat = $"F{metaData.DecimalPrecision}";
            metaData.ValidateInput(newValue);
            if (metaData.ValueType.IsNumericType() && !metaData.ValueType.IsEnumFlags() &&
                !string.IsNullOrEmpty(newValue))
            {
                // For numeric, non-flags settings, e.g. input "20" with WriteAdjustment 0.5 and
                // DecimalPrecision 1 gives "20.5". decimal.Parse uses the current culture.
                newValue = (decimal.Parse(newValue) + metaData.WriteAdjustment).ToString(decimalFormat);
            }
             
            CircuitSetting oldValue = null;
            _settings.TryGetValue(settingType, out var dictionary);
            dictionary?.TryGetValue(deviceIndex, out oldValue);
            // Null values and units count as empty strings, so a missing setting and an empty
            // request compare as equal and return here.
            if ((oldValue?.CurrentValue??string.Empty) == (newValue??string.Empty) && (oldValue?.Unit??string.Empty) == (newUnit?.ToEmbryxUnit()??string.Empty))
            {
                return;
            }

            // The server pair uses the stored unit, or the requested unit when nothing is stored;
            // the display pair always uses the requested unit.
            var serverUnit = new UnitValue(oldValue?.Unit??newUnit, oldValue?.CurrentValue);
            var serverNewUnit = new UnitValue(serverUnit.Unit, newValue);
            var displayUnit = new UnitValue(newUnit, oldValue?.CurrentValue);
            var displayNewUnit = new UnitValue(newUnit, newValue);
            if (oldValue != null)
            {
                // When the stored unit differs from the requested one for a numeric, non-flags
                // setting, the new value is converted into the stored unit for the server pair,
                // and the old value into the requested unit for the display pair.
                // TemperatureThreshold alone passes true as the sign argument.
                if (oldValue.Unit != newUnit?.ToEmbryxUnit() && metaData.ValueType.IsNumericType() && !metaData.ValueType.IsEnumFlags())
                {
                    var previousUnit = (Unit)Units.UnitsStringToValue[oldValue.Unit.ToEmbryxUnit()];
                    // A null or "None" requested unit is looked up as "none".
                    if (newUnit?.Equals("None") ?? true)
                        newUnit = "none";
                    var nextUnit = (Unit)Units.UnitsStringToValue[newUnit.ToEmbryxUnit()];
                    var sign = settingType == EmbryxCircuitSetting.TemperatureThreshold;
                    newValue = UnitConverter.Convert(double.Parse(newValue), nextUnit, previousUnit, sign).ToString(decimalFormat);
                    serverNewUnit = new UnitValue(previousUnit.ServerString(), newValue);
                    var previousUnitValue = UnitConverter.Convert(double.Parse(oldValue.CurrentValue), previousUnit, nextUnit, sign).ToString(decimalFormat);
                    displayUnit = new UnitValue(nextUnit.DisplayString(), previousUnitValue);
                }
            }

            // A setting never reported before gets its default server unit and an empty current
            // value.
            oldValue ??= new CircuitSetting(settingType, metaData.DefaultUnit.ServerString(), string.Empty,
                string.Empty, deviceIndex);
            // Compares again after conversion; an equal value or an empty new value requests
            // nothing.
            if (oldValue.CurrentValue == newValue || newValue.IsNullOrEmpty())
                return;
            // Read-only settings throw only after the no-op checks, so an unchanged read-only
            // value returns quietly.
            if (!settingType.CanWrite())
                throw new InvalidOperationException($"The setting {settingType} cannot be written to!");

            // Settings outside the Embryx set are applied at once through AddSetting, and no
            // request event is raised.
            if (!metaData.IsEmbryxSetting)
            {
                EmbryxId address;
                switch (settingType)
                {
                    case EmbryxCircuitSetting.ModbusAddress:
                        // The value is read as hex and written back as two uppercase hex digits,
                        // e.g. "a" becomes 10 and then "0A", which replaces that part of the
                        // address.
                        var value = int.Parse(newValue, System.Globalization.NumberStyles.AllowHexSpecifier);
                        address = new EmbryxId(ExternalId).ChangeModbusAddress(value.ToString("X2"));
                        // ChangeAddress throws if the rebuilt address is not 16 characters long.
                        ChangeAddress(address.ToString());
                        break;
                    case EmbryxCircuitSetting.CurrentChannel:
                        var id = int.Parse(newValue, System.Globalization.NumberStyles.AllowHexSpecifier);
                        address = new EmbryxId(ExternalId).ChangeCircuitChannel(id.ToString("X2"));
                        ChangeAddress(address.ToString());
                        break;
                }
                // The unit strings are turned back into Unit values through the units lookup.
                AddSetting(settingType, newValue,
                           (Unit)Units.UnitsStringToValue[serverUnit.Unit.ToEmbryxUnit()],
                           (Unit)Units.UnitsStringToValue[displayUnit.Unit.ToEmbryxUnit()],
                           deviceIndex);

                return;
            }

            // Name and ProcessTag Embryx settings also change at once, with no request event.
            switch (settingType)
            {
                case EmbryxCircuitSetting.Name:
                    Rename(newValue);
                    return;
                case EmbryxCircuitSetting.ProcessTag:
                    ChangeProcessTag(newValue);
                    return;
            }

            // Same power rule as in AddSetting. The map event reports the caller's raw value, not
            // the adjusted newValue.
            if (settingType == EmbryxCircuitSetting.SerialNumber)
            {
                if (newValue == "0")
                {
                    AddSetting(EmbryxCircuitSetting.PowerState, CircuitPowerStateSetting.Disabled.ToString(), Unit.None, Unit.None, 0);
                }
                else if ((oldValue.CurrentValue ?? "0") == "0" && PowerState == CircuitPowerStateSetting.Disabled)
                {
                    AddSetting(EmbryxCircuitSetting.PowerState, CircuitPowerStateSetting.Enabled.ToString(), Unit.None, Unit.None, 0);
                }

                RaiseEvent(new T2000CircuitMapChangedEvent(CircuitId, oldValue.CurrentValue, newSetting.Value));
            }
            // The requested value is not stored here; this event carries the server and display
            // before and after pairs.
            RaiseEvent(new CircuitSettingChangeRequestedEvent(CircuitId, CircuitName, ExternalId, settingType, deviceIndex, serverUnit, serverNewUnit, displayUnit, displayNewUnit));
        }

        /// <summary>
        /// Raises events only when the stored current value differs from the requested value. It
        /// emits a changed event that keeps the current value, then a reverted event that pairs
        /// current with requested.
        /// </summary>
        public virtual void RevertSetting(EmbryxCircuitSetting settingType, string previousValue, Unit displayUnits, byte deviceIndex)
        {
            if (!Enum.IsDefined(typeof(EmbryxCircuitSetting), settingType))
                throw new NotSupportedException($"The provided Circuit Setting type is undefined: {settingType}");

            if (!settingType.CanWrite())
                throw new InvalidOperationException($"The setting {settingType} cannot be written to!");

            CircuitSetting oldValue = null;
            if (_settings.TryGetValue(settingType, out var dictionary))
                if (dictionary.TryGetValue(deviceIndex, out oldValue))
                    if (oldValue == null)
                        return;
            oldValue ??= new CircuitSetting(settingType, "", "", null, 0);

            if (oldValue.CurrentValue == oldValue.RequestedValue)
                return;

            // The stored unit string is turned into a Unit through the units lookup for both
            // events.
            RaiseEvent(new CircuitSettingChangedEvent(CircuitId, CircuitName, ExternalId, settingType, oldValue.CurrentValue, oldValue.CurrentValue, (Unit)Units.UnitsStringToValue[oldValue.Unit.ToEmbryxUnit()], displayUnits, deviceIndex));
            RaiseEvent(new CircuitSettingRevertedEvent(CircuitId, CircuitName, ExternalId, settingType, oldValue.CurrentValue, oldValue.RequestedValue, (Unit)Units.UnitsStringToValue[oldValue.Unit.ToEmbryxUnit()], displayUnits, deviceIndex));
        }

        public virtual void Rename(string newValue)
        {
            Rename(newValue, false);
        }

        /// <summary>
        /// Returns only when both CircuitName and the reported Name setting at index 0 already
        /// equal newValue and force is off. A name that matches the property but not the reported
        /// setting still raises both events.
        /// </summary>
        private void Rename(string newValue, bool force)
        {
            CircuitSetting setting = null;
            if (Settings.TryGetValue(EmbryxCircuitSetting.Name, out var dictionary))
            {
                dictionary.TryGetValue(0, out setting);
            }

            if (CircuitName == newValue)
            {
                if (setting?.CurrentValue == newValue && !force)
                    return;
            }
                

            var oldValue = CircuitName;
            CircuitName = newValue;
            RaiseEvent(new CircuitRenamedEvent(CircuitId, ExternalId, oldValue, newValue));
            RaiseEvent(new CircuitSettingChangedEvent(CircuitId, CircuitName, ExternalId, EmbryxCircuitSetting.Name, oldValue, newValue, Unit.None, Unit.None, 0));
        }

        public virtual void ChangeProcessTag(string newProcessTag)
        {
            ChangeProcessTag(newProcessTag, false);
        }

        /// <summary>
        /// Compares only the ProcessTagName property, unlike Rename, which also checks the reported
        /// setting.
        /// </summary>
        private void ChangeProcessTag(string newProcessTag, bool force)
        {
            if (ProcessTagName == newProcessTag && !force)
                return;

            var oldValue = ProcessTagName;
            ProcessTagName = newProcessTag;
            RaiseEvent(new CircuitProcessTagChangedEvent(CircuitId, ExternalId, oldValue, newProcessTag));
            RaiseEvent(new CircuitSettingChangedEvent(CircuitId, CircuitName, ExternalId, EmbryxCircuitSetting.ProcessTag, oldValue, newProcessTag, Unit.None, Unit.None, 0));
        }

        /// <summary>
        /// Runs only on a real change, so the previous state passed to the event is always
        /// !newStatus.
        /// </summary>
        public virtual void ChangeAvailability(bool newStatus, DateTimeOffset transactionDate)
        {
            if (newStatus == IsAvailable)
                return;

            IsAvailable = newStatus;
            RaiseEvent(new DeviceAvailabilityChangedEvent(CircuitId, ExternalId, !newStatus, in newStatus, transactionDate));
        }
        /// <summary>
        /// Without a transaction date, the event is stamped with the local current time.
        /// </summary>
        public virtual void ChangeRegistrationStatus(DeviceRegistrationStatus newValue, DateTimeOffset? transactionDate = null)
        {
            if (RegistrationStatus == newValue)
                return;

            var oldValue = RegistrationStatus;
            RegistrationStatus = newValue;
            RaiseEvent(new CircuitRegistrationStatusChangedEvent(CircuitId, ExternalId, oldValue, newValue, transactionDate ?? DateTimeOffset.Now));
        }

        /// <summary>
        /// Raises an event only when the number actually changes.
        /// </summary>
        public void ChangeCircuitNumber(int newCircuitNumber)
        {
            if (CircuitNumber == newCircuitNumber)
                return;

            var oldValue = CircuitNumber;
            CircuitNumber = newCircuitNumber;
            RaiseEvent(new CircuitCircuitNumberChangedEvent(CircuitId, oldValue, newCircuitNumber));
        }

        public void ChangeDeviceAddress(string newDeviceAddress)
        {
            // Address comparison here ignores case, unlike ChangeExternalId and ChangeAddress. The
            // sensors are moved to the new address along with the circuit, each keeping its own
            // sensor index.
            if (ExternalId.Equals(newDeviceAddress, StringComparison.InvariantCultureIgnoreCase))
                return;

            var oldValue = ExternalId;
            ExternalId = newDeviceAddress;

            CurrentSensor?.ChangeExternalId(SensorAddress(CurrentSensor));
            GroundCurrentSensor?.ChangeExternalId(SensorAddress(GroundCurrentSensor));
            foreach (var rtd in TemperatureSensors)
                rtd?.ChangeExternalId(SensorAddress(rtd));
            RaiseEvent(new CircuitDeviceAddressChangedEvent(CircuitId, oldValue, ExternalId));

            // Keeps the sensor index parsed from each sensor's current id and rebuilds the rest
            // from newDeviceAddress, not from ExternalId.
            string SensorAddress(SensorBase sensor) => new EmbryxId(newDeviceAddress).ChangeSensorIndex(new EmbryxId(sensor.ExternalId).SensorIndex).ExternalId;
        }

        /// <summary>
        /// Compares only the context part of the parsed ExternalId, and ordinally, unlike the
        /// case-insensitive check in ChangeDeviceAddress. Each sensor receives the context string
        /// rather than a full address. The same device-address event as in ChangeDeviceAddress is
        /// raised with the full old and new ids.
        /// </summary>
        public virtual void ChangeDeviceContext(string newDeviceContext)
        {
            var oldDeviceId = new EmbryxId(ExternalId);
            if (oldDeviceId.ContextId.Equals(newDeviceContext))
                return;

            var oldValue = ExternalId;
            var newValue = oldDeviceId.ChangeContext(newDeviceContext).ExternalId;
            ExternalId = newValue;

            CurrentSensor?.ChangeDeviceContext(newDeviceContext);
            GroundCurrentSensor?.ChangeDeviceContext(newDeviceContext);
            foreach (var rtd in TemperatureSensors)
                rtd?.ChangeDeviceContext(newDeviceContext);
            RaiseEvent(new CircuitDeviceAddressChangedEvent(CircuitId, oldValue, ExternalId));
        }
    }
}
