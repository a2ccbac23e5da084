/*
 * Changes a sensor's registration status, looking the sensor up either by external id or by id. It
 * saves the sensor and forwards its events only when the entity reports changes. The two public
 * overloads differ only in the lookup and share one path.
 */
using Galvinia.Logging.Interface;
using Galvinia.TraceNetCloud.Core.Domain.Events;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Sensors;
using Galvinia.TraceNetCloud.Domain.Repositories;
using Galvinia.TraceNetCloud.Domain.Services.Sensors.Definitions;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;

namespace Galvinia.TraceNetCloud.Domain.Services.Sensors;

public class UpdateSensorRegistrationStatusService : IUpdateSensorRegistrationStatusService
{
	private readonly ISensorRepository _sensorRepository;
	private readonly IDomainEventCollector _domainEventCollector;
	private readonly ILogHelper _logHelper;
	
	public UpdateSensorRegistrationStatusService(
		ISensorRepository sensorRepository,
		IDomainEventCollector domainEventCollector,
		ILogHelper logHelper)
	{
		_sensorRepository = sensorRepository;
		_domainEventCollector = domainEventCollector;
		_logHelper = logHelper;
	}

	public void UpdateSensor(string externalId, DeviceRegistrationStatus newStatus)
	{
		UpdateSensorInternal(_sensorRepository.GetByExternalId(externalId), newStatus);
	}

	public void UpdateSensor(Guid sensorId, DeviceRegistrationStatus newStatus)
	{
		UpdateSensorInternal(_sensorRepository.GetById(sensorId, true), newStatus);
	}

	/// <summary>
	/// A null sensor, such as one from an unknown id, passes straight through: the null-conditional
	/// check below is false, so nothing is written or collected.
	/// </summary>
	private void UpdateSensorInternal(SensorBase? sensor, DeviceRegistrationStatus newStatus)
	{
		if (sensor is not null)
		{
			sensor.ChangeRegistrationStatus(newStatus);
		}

		// HasChanges gates both steps, so a status the entity does not treat as a change leaves
		// both storage and the collector untouched.
		if (sensor?.HasChanges == true)
		{
			_sensorRepository.Update(sensor);
			_domainEventCollector.Collect(sensor.GetPendingEvents());
		}
	}
}
