/*
 * Sets the availability flag of the sensor with the given external id, always writes the sensor
 * back, and forwards its pending events. An unknown external id is ignored without logging.
 */
using Galvinia.TraceNetCloud.Core.Domain.Events;
using Galvinia.TraceNetCloud.Domain.Repositories;
using Galvinia.TraceNetCloud.Domain.Services.Sensors.Definitions;

namespace Galvinia.TraceNetCloud.Domain.Services.Sensors;

public class UpdateSensorAvailabilityService : IUpdateSensorAvailabilityService
{
	private readonly ISensorRepository _sensorRepository;
	private readonly IDomainEventCollector _eventCollector;
	
	public UpdateSensorAvailabilityService(
		ISensorRepository sensorRepository,
		IDomainEventCollector eventCollector)
	{
		_sensorRepository = sensorRepository;
		_eventCollector = eventCollector;
	}

	public void UpdateSensorAvailability(string externalId, bool isAvailable)
	{
		var sensor = _sensorRepository.GetByExternalId(externalId);
		if (sensor is null)
		{
			return;
		}
		
		// Update runs even when the flag already had this value; whether any events appear is left
		// to the entity.
		sensor.ChangeAvailability(isAvailable);
		_sensorRepository.Update(sensor);
		
		_eventCollector.Collect(sensor.GetPendingEvents());
	}
}
