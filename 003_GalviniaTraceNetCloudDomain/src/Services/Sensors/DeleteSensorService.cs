/*
 * Removes a sensor in order. It marks the sensor Removed, terminates each of its device mappings,
 * persists the sensor and then deletes it. Mapping and sensor events are collected along the way,
 * and a SensorDeletedEvent is added when the delete succeeds.
 */
using Galvinia.TraceNetCloud.Core.Domain.Events;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Sensors;
using Galvinia.TraceNetCloud.Domain.Events.Sensors;
using Galvinia.TraceNetCloud.Domain.Repositories;
using Galvinia.TraceNetCloud.Domain.Services.Sensors.Definitions;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;

namespace Galvinia.TraceNetCloud.Domain.Services.Sensors;

public class DeleteSensorService : IDeleteSensorService
{
	private readonly ISensorRepository _sensorRepository;
	private readonly IDomainEventCollector _eventCollector;
	
	
	public DeleteSensorService(
		ISensorRepository sensorRepository,
		IDomainEventCollector eventCollector)
	{
		_sensorRepository = sensorRepository;
		_eventCollector = eventCollector;
	}

	public void DeleteSensor(Guid sensorId)
	{
		// Resolves the id and reuses the entity overload, where an unknown id becomes a no-op.
		DeleteSensor(_sensorRepository.GetById(sensorId, true));
	}

	public void DeleteSensor(SensorBase? sensor)
	{
		if (sensor is null)
		{
			return;
		}

		sensor.ChangeRegistrationStatus(DeviceRegistrationStatus.Removed);
		foreach (var sensorMap in sensor.DevicesMapped)
		{
			sensorMap.TerminateMapping();
			_eventCollector.CollectDomainEvents(sensorMap);
		}
		
		// The update runs before Delete, so the Removed status and the terminated mappings are
		// written and their events collected even if Delete returns false.
		_sensorRepository.Update(sensor);
		_eventCollector.CollectDomainEvents(sensor);
		if (_sensorRepository.Delete(sensor.SensorId))
		{
			_eventCollector.Collect(new SensorDeletedEvent(sensor));
		}
	}
}
