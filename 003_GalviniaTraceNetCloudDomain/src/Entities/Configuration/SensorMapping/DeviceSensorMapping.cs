using Galvinia.TraceNetCloud.Core.Domain;
using Galvinia.TraceNetCloud.Domain.Events.DTMs;

namespace Galvinia.TraceNetCloud.Domain.Entities.Configuration.SensorMapping
{
	/// <summary>
	/// Associates a Device (DTM or Sensor) to it's underlying sensor, either on the lower level (Cables) or
	/// partitions (DTMs). A new Sensor is created every time it's a first reference to an existing component.
	/// </summary>
	public class DeviceSensorMapping : DomainEntityBase
	{
		/// <summary>
		/// Constructor initializes the object in a secure way as no empty referenced UID's are allowed and the properties are read only.
		/// </summary>
		/// <param name="deviceId"></param>
		/// <param name="sensorId"></param>
		/// <param name="sensorIndex"></param>
		public DeviceSensorMapping(Guid deviceId, Guid sensorId, int sensorIndex)
		{
			// No check is made that the IDs are non-empty; any Guid, including an empty one, is
			// accepted.
			this.SensorId = sensorId;
			this.SensorIndex = sensorIndex;
			this.DeviceId = deviceId;
		}

		/// <summary>
		/// The unique ID of the Device.
		/// </summary>
		public Guid DeviceId { get; }

		/// <summary>
		/// The unique ID of the Sensor.
		/// </summary>
		public Guid SensorId { get; }

		/// <summary>
		/// The position or index of the sensor within the device (for DTMs this is the Sensor Number).
		/// </summary>
		public int SensorIndex { get; }

		/// <summary>
		/// For future use, unmaps this Sensor from it's parent and optionally sends messages up the chain informing of the association change.
		/// </summary>
		public void TerminateMapping() =>
			this.RaiseEvent<DeviceSensorMappingRemovedEvent>(new(DeviceId, SensorId));

		#region Factory Method

		/// <summary>
		/// Creates a mapping for the given DTM to a sensor.
		/// </summary>
		/// <param name="deviceId"></param>
		/// <param name="sensorAddress"></param>
		/// <param name="sensorId"></param>
		/// <returns></returns>
		public static DeviceSensorMapping CreateNew(Guid deviceId, Guid sensorId, int sensorAddress)
		{
			// The sensor address becomes the mapping's SensorIndex.
			var deviceSensorMapping = new DeviceSensorMapping(deviceId, sensorId, sensorAddress);
			// Only this factory raises the mapped event; building the mapping directly, for
			// example when loading stored data, raises nothing.
			deviceSensorMapping.RaiseEvent(new DeviceRtdMappedEvent(deviceId, sensorId, sensorAddress));
			
			return deviceSensorMapping;
		}

		#endregion
	}
}
