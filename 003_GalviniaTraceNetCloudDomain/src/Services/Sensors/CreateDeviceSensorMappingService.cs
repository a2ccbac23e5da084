/*
 * Links a sensor to a device under a sensor index. The call is skipped when that sensor is already
 * mapped to the device. When the requested index is unusable, a free one is chosen before the new
 * mapping is saved and its events are collected.
 */
using Galvinia.TraceNetCloud.Core.Domain.Events;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.SensorMapping;
using Galvinia.TraceNetCloud.Domain.Repositories;
using Galvinia.TraceNetCloud.Domain.Services.Sensors.Definitions;

namespace Galvinia.TraceNetCloud.Domain.Services.Sensors;

public class CreateDeviceSensorMappingService : ICreateDeviceSensorMappingService
{
	private readonly IDeviceSensorMappingRepository _deviceSensorMappingRepository;
	private readonly IDomainEventCollector _domainEventCollector;

	public CreateDeviceSensorMappingService(
		IDeviceSensorMappingRepository deviceSensorMappingRepository,
		IDomainEventCollector domainEventCollector)
	{
		_deviceSensorMappingRepository = deviceSensorMappingRepository;
		_domainEventCollector = domainEventCollector;
	}

	public void AddMapping(Guid deviceId, Guid sensorId, int sensorIndex)
	{
		var existingMappings = _deviceSensorMappingRepository.GetMapsByDeviceId(deviceId).ToList();
		// A repeated request for the same device and sensor returns here, without saving or
		// collecting anything.
		if (existingMappings.Any(m => m.SensorId == sensorId))
		{
			return;
		}
		
		sensorIndex = GetNextSensorIndex(existingMappings, sensorIndex);
		
		DeviceSensorMapping deviceSensorMapping = DeviceSensorMapping.CreateNew(deviceId, sensorId, sensorIndex);
		_deviceSensorMappingRepository.SaveSensorMap(deviceSensorMapping);

		_domainEventCollector.Collect(deviceSensorMapping.GetPendingEvents());
	}

	/// <summary>
	/// Keeps the requested index when it is positive and unused. Otherwise it returns the lowest
	/// free index from 1 to 254, or -1 when all of those are taken. Example: with used indices {1,
	/// 2, 4}, a request of 4 or 0 gives 3, and a request of 7 gives 7. An unused request above 254
	/// is also kept as given.
	/// </summary>
	private int GetNextSensorIndex(IEnumerable<DeviceSensorMapping> existingMappings, int sensorIndex)
	{
		HashSet<int> usedSensorIndices = existingMappings.Select(m => m.SensorIndex).ToHashSet();
		if (sensorIndex > 0 && !usedSensorIndices.Contains(sensorIndex))
		{
			return sensorIndex;
		}

		int nextSensorIndex = -1;
		for (var i = 1; i < 255; ++i)
		{
			if (!usedSensorIndices.Contains(i))
			{
				nextSensorIndex = i;
				break;
			}
		}

		return nextSensorIndex;
	}
}
