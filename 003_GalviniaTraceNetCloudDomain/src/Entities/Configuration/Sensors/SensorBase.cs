#nullable enable
using System.Collections.Generic;
using System.Text.Json.Serialization;
using Newtonsoft.Json;
using Galvinia.TraceNetCloud.Core.Domain;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.SensorMapping;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Settings;
using Galvinia.TraceNetCloud.Domain.Events.Devices;
using Galvinia.TraceNetCloud.Domain.Events.Sensors;
using Galvinia.TraceNetCloud.Domain.Interfaces;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;
using Galvinia.TraceNetCloud.Dalrevik.Extensions;
using Galvinia.TraceNetCloud.Dalrevik.Model;

namespace Galvinia.TraceNetCloud.Domain.Entities.Configuration.Sensors
{
	/// <summary>
	/// The base Sensor class.
	/// </summary>
	public abstract class SensorBase : DomainEntityBase, IRenamable
	{
		/// <summary>
		/// Keyed by setting type, so each sensor holds at most one entry per setting; writing the
		/// same key again replaces the entry rather than adding a second one.
		/// </summary>
		private readonly Dictionary<EmbryxSensorSetting, SensorSetting> _settings = new();

		/// <summary>
		/// Base Constructor used by all derived Sensors.
		/// </summary>
		/// <param name="sensorId">The unique (Embryx Platform) ID for the sensor instance.</param>
		/// <param name="circuitId">The unique Id of the Circuit the sensor belongs to.</param>
		/// <param name="sensorName">A user friendly name for the sensor.</param>
		/// <param name="externalId">A unique identifier for the sensor, used by external/co-joined applications.</param>
		/// <param name="registrationStatus">The sensor registration status.</param>
		/// <param name="isAvailable">The sensor availability status.</param>
		/// <param name="devicesMapped">A list of Device Sensor mappings.</param>
		/// <param name="parentDeviceId">The unique ID of the device the Sensor belongs to.</param>
		protected SensorBase(Guid sensorId,
		                     Guid circuitId,
		                     string sensorName,
		                     string externalId,
		                     DeviceRegistrationStatus registrationStatus,
		                     bool isAvailable,
		                     List<DeviceSensorMapping>? devicesMapped = null,
		                     Guid? parentDeviceId = null)
		{
			// The constructor raises no events, so rebuilding a sensor from stored state does not
			// replay change notifications.
			this.SensorId = sensorId;
			this.SensorName = sensorName;
			this.CircuitId = circuitId;
			this.ExternalId = externalId;
			this.RegistrationStatus = registrationStatus;
			this.IsAvailable = isAvailable;
			// A fresh list is always created, so a null argument gives an empty list, and later
			// changes to the caller's list are not seen here.
			this.DevicesMapped = new List<DeviceSensorMapping>();
			if (devicesMapped != null)
				this.DevicesMapped.AddRange(devicesMapped);
			this.ParentDeviceId = parentDeviceId;
		}

		/// <summary>
		/// The unique (Embryx Platform) ID for the sensor instance.
		/// </summary>
		public Guid SensorId { get; }

		/// <summary>
		/// The Sensor name.
		/// </summary>
		public string SensorName { get; set; }

		/// <summary>
		/// The unique Id of the Circuit the sensor belongs to.
		/// </summary>
		public Guid CircuitId { get; }

		/// <summary>
		/// Sensor full device id or Virtual sensor id.
		/// </summary>
		public string ExternalId { get; private set; }

		/// <summary>
		/// The Registration status of the sensor
		/// </summary>
		public DeviceRegistrationStatus RegistrationStatus { get; set; }

		/// <summary>
		/// Represents the availability of a Sensor from the core firmware itself. This value isn't real time and
		/// is only updated at certain points. At this time, it's used only for an aggregate of all sensors with a list
		/// of associated DTMs. In that scenario it's useful to know this in advance because we don't want to assign
		/// more DTMs to a set of sensors where none of them is available.
		/// An availability=false doesn't necessary means the sensor isn't physically connected, maybe it's too
		/// early to know, or it's a temporal error we don't want to propagate in that upper level.
		/// For simple sensors, those will always be assigned as true.
		/// </summary>
		public bool IsAvailable { get; protected set; }

		/// <summary>
		/// A list of mappings for the DTMs this device implements.
		/// </summary>
		public List<DeviceSensorMapping> DevicesMapped { get; protected set; }

		/// <summary>
		/// The unique ID of the device this Sensor belongs to (optional).
		/// </summary>
		public Guid? ParentDeviceId { get; private set; }

		/// <summary>
		/// Associates a device to this sensor.
		/// </summary>
		/// <param name="devices"></param>
		public void AddDeviceMapped(List<DeviceSensorMapping> devices)
		{
			// A null argument is ignored without error; entries are appended with no duplicate
			// check, so mapping the same device twice leaves two entries.
			if (devices != null)
				DevicesMapped.AddRange(devices);
		}

		/// <summary>
		/// Collection of additional configurable settings for this sensor.
		/// </summary>
		[Newtonsoft.Json.JsonIgnore, System.Text.Json.Serialization.JsonIgnore]
		public IReadOnlyDictionary<EmbryxSensorSetting, SensorSetting> Settings => _settings;

		#region ChangeExternalId

		/// <summary>
		/// Updates the bridge serial number.
		/// </summary>
		/// <param name="serialNumber"></param>
		public void ChangeSerialNumber(BridgeSerialNumber serialNumber)
		{
			// Only the serial number part of the Embryx ID is replaced; the other parts are
			// carried over by ChangeSerialNumber on the ID.
			var current = new EmbryxId(this.ExternalId);
			
			// Raises no event when the serial number is unchanged, so repeated calls are harmless.
			if (current.SerialNumber == (string)serialNumber)
				return;

			var newExternalId = current.ChangeSerialNumber((string)serialNumber);
			
			this.ExternalId = newExternalId.ExternalId;
			
			this.RaiseEvent(new SensorSerialNumberChangedEvent(this.SensorId, current, newExternalId));
		}

		/// <summary>
		/// Assigns a new value to ExternalId triggering all associated side effects.
		/// </summary>
		/// <param name="newExternalId"></param>
		public virtual void ChangeExternalId(string newExternalId)
		{
			// The comparison is on the raw string, so a value that differs only in formatting
			// still counts as a change and raises an event.
			if (this.ExternalId == newExternalId)
				return;

			var oldExternalId = new EmbryxId(this.ExternalId);
			var updatedExternalId = new EmbryxId(newExternalId);

			// The stored value is taken from the parsed EmbryxId rather than the argument, so
			// ExternalId always holds the form that EmbryxId produces.
			this.ExternalId = updatedExternalId.ExternalId;
			this.RaiseEvent(new SensorExternalIdChangedEvent(this.SensorId, oldExternalId, updatedExternalId));
		}
		/// <summary>
		/// Assigns a new value to ExternalId triggering all associated side effects.
		/// </summary>
		/// <param name="newDeviceContext"></param>
		public virtual void ChangeDeviceContext(string newDeviceContext)
		{
			var currentExternalId = new EmbryxId(this.ExternalId);
			// Only the context part is compared; a matching context raises no event, even when
			// other parts of the ID differ.
			if (currentExternalId.ContextId.Equals(newDeviceContext))
				return;

			// Parsed again from the current ID so the event carries the value from before the
			// change; the current ID is also used to build the new one.
			var oldEmbryxId = new EmbryxId(this.ExternalId);
			var newEmbryxId = currentExternalId.ChangeContext(newDeviceContext);

			this.ExternalId = newEmbryxId.ExternalId;
			this.RaiseEvent(new SensorExternalIdChangedEvent(this.SensorId, oldEmbryxId, newEmbryxId));
		}
		
		#endregion

		#region Factory Method
		
		/// <summary>
		/// Creates a new name for a Sensor based on the given Embryx ID and a sensor type suffix.
		/// </summary>
		/// <param name="externalId"></param>
		/// <param name="sensorTypeSuffix"></param>
		/// <returns></returns>
		public static string CreateSensorName(string externalId, string sensorTypeSuffix)
		{
			var embryxId = new EmbryxId(externalId);
			// Produces a name of the form serial-address-channel-suffix; for example serial "A1",
			// address 3, channel 2 and suffix "RTD" give "A1-3-2-RTD".
			return $"{embryxId.SerialNumber}-{embryxId.Address}-{embryxId.CircuitChannel}-{sensorTypeSuffix}";
		}
		#endregion

		#region ChangeRegistrationStatus

		/// <summary>
		/// Updates the RegistrationStatus to the given value if that's different from it's current value.
		/// Implements all required side-effects for a change on the registration status.
		/// </summary>
		/// <param name="newValue"></param>
		public virtual void ChangeRegistrationStatus(DeviceRegistrationStatus newValue)
		{
			if (this.RegistrationStatus == newValue)
				return;

			// Captured before the assignment so the event can report both the old and the new
			// value.
			var oldValue = this.RegistrationStatus;

			this.RegistrationStatus = newValue;
			this.RaiseEvent(new SensorRegistrationStatusChangedEvent(this.SensorId, this.ExternalId, oldValue, newValue));
		}
		#endregion
		#region Rename
		
		/// <summary>
		/// Changes the name of this Sensor, triggering all the required side effects and rules.
		/// </summary>
		/// <param name="newName"></param>
		public void Rename(string newName)
		{
			if (SensorName == newName)
				return;
			
			var oldName = SensorName;

			SensorName = newName;
			
			this.RaiseEvent(new SensorNameChangedEvent(this.SensorId, oldName, newName));
			// A rename is also published as a change to the custom-name setting, so anything
			// watching settings sees the new label. The current and requested values are both the
			// new name, with no unit and index 0.
			this.RaiseEvent(new SensorSettingChangedEvent(this.SensorId, newName, this.ExternalId, EmbryxSensorSetting.Name, newName, newName, string.Empty, 0));
		}

		#endregion

		#region AddSetting

		/// <summary>
		/// Adds a new Sensor setting overriding any existing one with the same name, and triggering all side effects and rules triggered when a new setting is informed back by the controller.
		/// </summary>
		/// <param name="settingType">The setting name.</param>
		/// <param name="newValue"></param>
		/// <param name="unit"></param>
		/// <param name="index"></param>
		/// <exception cref="NotSupportedException"></exception>
		public void AddSetting(EmbryxSensorSetting settingType, string newValue, string unit, byte index = 0)
		{
			// Casting an integer to the enum can produce a value with no named member; such values
			// are rejected here before anything is stored.
			if (!Enum.IsDefined(typeof(EmbryxSensorSetting), settingType))
				throw new NotSupportedException($"The provided Sensor Setting type is undefined: {settingType}");

			_settings.TryGetValue(settingType, out var currentValue);
			
			// A missing setting compares as null on both sides, so a null value with a null unit
			// for a new key returns without storing anything.
			if (currentValue?.CurrentValue == newValue && currentValue?.Unit == unit)
				return;
			
			// Current and requested values are both set to the reported value, so any request that
			// was pending is treated as settled.
			if(this.Settings.ContainsKey(settingType))
				_settings[settingType] = new(settingType, unit, newValue, newValue);
			else
				_settings.Add(settingType, new(settingType, unit, newValue, newValue));

			switch (settingType)
			{
				// A custom-name setting is routed through Rename, which raises its own events, so
				// the generic setting event below is skipped to avoid reporting the change twice.
				case EmbryxSensorSetting.Name:
					Rename(newValue);
					return;
			}
			this.RaiseEvent(new SensorSettingChangedEvent(this.SensorId, this.SensorName, ExternalId, settingType, newValue, newValue, unit, index));
		}
		#endregion

		#region UpdateSetting

		/// <summary>
		/// Marks a setting as to be changed on the hardware.
		/// </summary>
		/// <param name="settingType">The setting name.</param>
		/// <param name="newValue"></param>
		/// <param name="index"></param>
		/// <exception cref="NotSupportedException"></exception>
		/// <exception cref="InvalidOperationException"></exception>
		public void UpdateSetting(EmbryxSensorSetting settingType, string newValue, byte index = 0)
		{
			if (!Enum.IsDefined(typeof(EmbryxSensorSetting), settingType))
				throw new NotSupportedException($"The provided Sensor Setting type is undefined: {settingType}");

			// Read-only settings can only come back from the controller through AddSetting; they
			// can never be requested here.
			if (!settingType.CanWrite())
				throw new InvalidOperationException($"The setting {settingType} cannot be written to!");

			_settings.TryGetValue(settingType, out var currentValue);
			var embryxMetadata = settingType.EmbryxSettingMetadata();
			
			// Settings that are not Embryx settings are never sent to the hardware; they are
			// stored straight away as if reported back, keeping the existing unit.
			if (embryxMetadata != null && embryxMetadata.IsEmbryxSetting == false)
			{
				AddSetting(settingType, newValue, currentValue?.Unit);
				return;
			}

			// Raises no request when the value is already in effect or already requested, so
			// repeated requests do not produce duplicate events.
			if (currentValue?.CurrentValue == newValue || currentValue?.RequestedValue == newValue)
				return;

			switch (settingType)
			{
				case EmbryxSensorSetting.Name:
					Rename(newValue);
					return;
			}
			// This only raises a request event; the stored setting keeps its old value until the
			// controller reports back through AddSetting.
			this.RaiseEvent(new SensorSettingChangeRequestedEvent(this.SensorId, this.SensorName, this.ExternalId, settingType, currentValue?.CurrentValue, newValue, currentValue?.Unit, index));
		}
		#endregion
		#region RevertSetting

		/// <summary>
		/// Reverts a setting back to it's last known Value, optionally triggering a revert notification to any configured change notifications.
		/// </summary>
		/// <param name="settingType"></param>
		/// <param name="previousValue"></param>
		/// <param name="index"></param>
		/// <exception cref="NotSupportedException"></exception>
		/// <exception cref="InvalidOperationException"></exception>
		public void RevertSetting(EmbryxSensorSetting settingType, string previousValue, byte index = 0)
		{
			if (!Enum.IsDefined(typeof(EmbryxSensorSetting), settingType))
				throw new NotSupportedException($"The provided Sensor Setting type is undefined: {settingType}");

			if (!settingType.CanWrite())
				throw new InvalidOperationException($"The setting {settingType} cannot be written to!");

			_settings.TryGetValue(settingType, out var currentValue);
			currentValue ??= new(settingType, "", "", null);
			
			// A revert happens only when a request is still open, meaning current and requested
			// values differ, and the caller's previous value matches what is stored; otherwise the
			// call returns without doing anything.
			if (currentValue.CurrentValue == currentValue.RequestedValue || currentValue.CurrentValue != previousValue)
				return;
			
			// Republishes the current value as a change first, so listeners set the setting back
			// before they are told the request was reverted.
			this.RaiseEvent(new SensorSettingChangedEvent(this.SensorId, this.SensorName, ExternalId, settingType, currentValue.CurrentValue, currentValue.CurrentValue, currentValue.Unit, index));
			this.RaiseEvent(new SensorSettingRevertedEvent(this.SensorId, this.SensorName, this.ExternalId, settingType, currentValue.CurrentValue, currentValue.RequestedValue, currentValue.Unit, index));
		}
		#endregion

		#region ChangeAvailability
		/// <summary>
		/// Changes the Availability of this Sensor based on the given newValue.
		/// </summary>
		/// <param name="newStatus"></param>
		public void ChangeAvailability(bool newStatus)
		{
			if (newStatus == this.IsAvailable)
				return;
			
			this.IsAvailable = newStatus;
			// The old value is passed as the negation of the new one, which holds because of the
			// equality check above.
			this.RaiseEvent(new DeviceAvailabilityChangedEvent(this.SensorId, this.ExternalId, !newStatus, newStatus));
		}
		#endregion
	}
}
