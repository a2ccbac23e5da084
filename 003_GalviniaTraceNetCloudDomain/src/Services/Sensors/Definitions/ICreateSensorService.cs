/*
 * Declares five creation methods. Ground current sensors, current sensors and Rtds are attached to
 * a circuit id, another method builds a sensor from an external id, and a Duo Rtd also takes a Duo
 * id and a sensor address.
 */
using System;

namespace Galvinia.TraceNetCloud.Domain.Services.Sensors.Definitions
{
	public interface ICreateSensorService
	{
		void CreateGroundCurrentSensor(Guid circuitId, Guid sensorId, string sensorName);
		void CreateCurrentSensor(Guid circuitId, Guid sensorId, string sensorName);
		void CreateRtd(Guid circuitId, Guid sensorId, string sensorName, int sensorIndex);
		void CreateSensorFromExternalId(Guid sensorId, string sensorName, string externalId);
		void CreateDuoRtd(Guid duoId, Guid circuitId, Guid sensorId, string sensorName, int sensorIndex, int sensorAddress);
	}
}
