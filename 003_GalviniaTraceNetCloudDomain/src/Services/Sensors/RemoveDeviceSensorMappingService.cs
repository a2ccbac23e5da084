/*
 * Removes every mapping between a given device and a given sensor. For each match, it resolves the
 * sensor to pick which live reading type to clear, then terminates and deletes the mapping. It
 * next drops the device's live reading of that type at the mapping's sensor index and collects a
 * DeviceSensorMappingRemovedEvent.
 */
using System.Transactions;
using Galvinia.TraceNetCloud.Core.Domain.Events;
using Galvinia.TraceNetCloud.Core.Exceptions;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Sensors;
using Galvinia.TraceNetCloud.Domain.Events.DTMs;
using Galvinia.TraceNetCloud.Domain.Repositories;
using Galvinia.TraceNetCloud.Domain.Services.Sensors.Definitions;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Readings;

namespace Galvinia.TraceNetCloud.Domain.Services.Sensors;

public class RemoveDeviceSensorMappingService : IRemoveDeviceSensorMappingService
{
	private readonly IDeviceSensorMappingRepository _deviceSensorMappingRepository;
	private readonly IReadingRepository _readingRepository;
	private readonly ISensorRepository _sensorRepository;
	private readonly IDomainEventCollector _domainEventCollector;
	
	public RemoveDeviceSensorMappingService(
		IDeviceSensorMappingRepository deviceSensorMappingRepository,
		IReadingRepository readingRepository,
		ISensorRepository sensorRepository,
		IDomainEventCollector domainEventCollector)
	{
		_deviceSensorMappingRepository = deviceSensorMappingRepository;
		_readingRepository = readingRepository;
		_sensorRepository = sensorRepository;
		_domainEventCollector = domainEventCollector;
	}

	public void RemoveExistingDeviceSensorMapping(Guid deviceId, Guid sensorId)
	{
		// ToList finishes the repository query before any mapping is removed. When nothing
		// matches, the method does nothing.
		var mappingsToRemove = _deviceSensorMappingRepository.GetMapsByDeviceId(deviceId)
			.Where(dsm => dsm.SensorId == sensorId).ToList();
		
		mappingsToRemove.ForEach(dsm =>
		{
			var sensor = _sensorRepository.GetById(dsm.SensorId);
			// The sensor's kind picks the reading type. A missing sensor or any other kind gives
			// None, which is still passed to RemoveLiveReadingOfType.
			var readingType = sensor switch
			{
				CurrentSensor => EmbryxReadingType.Current,
				GroundCurrentSensor => EmbryxReadingType.GroundCurrent,
				RTD => EmbryxReadingType.Temperature,
				_ => EmbryxReadingType.None,
			};
		
			dsm.TerminateMapping();
			_deviceSensorMappingRepository.RemoveSensorMap(dsm);
			// The live reading is keyed by device, reading type and the mapping's index. For
			// example, an RTD mapped at index 5 clears the device's temperature reading at 5.
			_readingRepository.RemoveLiveReadingOfType(deviceId, readingType, dsm.SensorIndex);

			_domainEventCollector.Collect(new DeviceSensorMappingRemovedEvent(dsm.DeviceId, dsm.SensorId));
		});
	}
}
