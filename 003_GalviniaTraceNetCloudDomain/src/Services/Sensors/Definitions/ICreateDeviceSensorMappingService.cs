/*
 * Declares linking a device to a sensor at an integer sensor index.
 */
using System;

namespace Galvinia.TraceNetCloud.Domain.Services.Sensors.Definitions
{
	public interface ICreateDeviceSensorMappingService
	{
		void AddMapping(Guid deviceId, Guid sensorId, int sensorIndex);
	}
}
