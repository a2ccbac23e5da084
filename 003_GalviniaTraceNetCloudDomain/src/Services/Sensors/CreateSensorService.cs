/*
 * Creates current, ground-current and RTD sensors under a circuit. Each typed method looks up the
 * circuit by id and derives the sensor's external id from the circuit's external id plus a sensor
 * index. It then builds the entity, inserts it and collects its events, unless a sensor with that
 * external id already exists. CreateSensorFromExternalId works in the other direction: it derives
 * the circuit from a sensor external id and picks the sensor kind from the index inside it. A
 * missing circuit makes every method return without changes.
 */
using System.Globalization;
using Galvinia.TraceNetCloud.Core.Domain.Events;
using Galvinia.TraceNetCloud.Core.Exceptions;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.SensorMapping;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Sensors;
using Galvinia.TraceNetCloud.Domain.Repositories;
using Galvinia.TraceNetCloud.Domain.Services.Sensors.Definitions;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;
using Galvinia.TraceNetCloud.Dalrevik.Model;

namespace Galvinia.TraceNetCloud.Domain.Services.Sensors;

public class CreateSensorService : ICreateSensorService
{
	private readonly ICircuitRepository _circuitRepository;
	private readonly ISensorRepository _sensorRepository;
	private readonly IDomainEventCollector _domainEventCollector;

	public CreateSensorService(
		ICircuitRepository circuitRepository,
		ISensorRepository sensorRepository,
		IDomainEventCollector domainEventCollector)
	{
		_circuitRepository = circuitRepository;
		_sensorRepository = sensorRepository;
		_domainEventCollector = domainEventCollector;
	}

	public void CreateGroundCurrentSensor(Guid circuitId, Guid sensorId, string sensorName)
	{
		var circuit = _circuitRepository.GetById(circuitId);
		if (circuit is null)
		{
			return;
		}

		EmbryxId embryxId = new EmbryxId(circuit.ExternalId);

		// Index 2 is the ground-current slot; CreateSensorFromExternalId maps index 2 back to
		// GroundCurrentSensor.
		var externalId = embryxId.ToSensorId(2).ExternalId;
		var sensor = GroundCurrentSensor.CreateNew(sensorId, circuitId, sensorName, externalId);

		// The entity is built before this check. When the external id is already taken, the entity
		// is discarded and no events are collected.
		if (_sensorRepository.Exists(externalId))
		{
			return;
		}
			
		_sensorRepository.Insert(sensor);
		_domainEventCollector.Collect(sensor.GetPendingEvents());
	}

	public void CreateCurrentSensor(Guid circuitId, Guid sensorId, string sensorName)
	{
		var circuit = _circuitRepository.GetById(circuitId);
		if (circuit is null)
		{
			return;
		}

		EmbryxId embryxId = new EmbryxId(circuit.ExternalId);

		// Index 1 is the current-sensor slot, matching case 1 in CreateSensorFromExternalId.
		var externalId = embryxId.ToSensorId(1).ExternalId;
		var sensor = CurrentSensor.CreateNew(sensorId, circuitId, sensorName, externalId);

		if (_sensorRepository.Exists(externalId))
		{
			return;
		}
			
		_sensorRepository.Insert(sensor);
		_domainEventCollector.Collect(sensor.GetPendingEvents());
	}

	public void CreateRtd(Guid circuitId, Guid sensorId, string sensorName, int sensorIndex)
	{
		// The range is checked before the circuit lookup, so an index such as 2 or 14 throws even
		// for an unknown circuit.
		if (sensorIndex < 3 || sensorIndex > 13)
		{
			throw new IndexOutOfRangeException($"RTD Sensor index must be in the range of [3, 13], " +
			                                   $"was given {sensorIndex}");
		}
		
		var circuit = _circuitRepository.GetById(circuitId);
		if (circuit is null)
		{
			return;
		}

		EmbryxId embryxId = new EmbryxId(circuit.ExternalId);

		var externalId = embryxId.ToSensorId(sensorIndex).ExternalId;
		var sensor = RTD.CreateNew(sensorId, circuitId, sensorName, externalId);

		if (_sensorRepository.Exists(externalId))
		{
			return;
		}

		_sensorRepository.Insert(sensor);
		_domainEventCollector.Collect(sensor.GetPendingEvents());
	}

	public void CreateSensorFromExternalId(Guid sensorId, string? sensorName, string externalId)
	{
		EmbryxId embryxId = new EmbryxId(externalId);
		if (!embryxId.IsSensor())
		{
			throw new TraceNetCloudException("Invalid external ID for a sensor: " + externalId);
		}

		// The circuit must already exist under the derived external id; otherwise nothing is
		// created or updated.
		EmbryxId circuitId = embryxId.ToCircuitId();
		var circuit = _circuitRepository.GetByExternalId(circuitId.ExternalId, true);
		if (circuit is null)
		{
			return;
		}

		var existingSensor = _sensorRepository.GetByExternalId(externalId);
		if (existingSensor is not null)
		{
			// An existing sensor is not recreated. One that was NotRegistered becomes Registered,
			// and the sensor is updated whatever its status is.
			if (existingSensor.RegistrationStatus == DeviceRegistrationStatus.NotRegistered)
			{
				existingSensor.ChangeRegistrationStatus(DeviceRegistrationStatus.Registered);
			}

			_sensorRepository.Update(existingSensor);
			return;
		}

		// The index text is hexadecimal, so "A" parses to 10 and yields an RTD whose default name
		// is the circuit name plus "-RTDA".
		var sensorIndex = int.Parse(embryxId.SensorIndex, NumberStyles.HexNumber);
		// Index 0 creates nothing, 1 gives a current sensor and 2 a ground-current sensor. Any
		// other value gives an RTD, with no [3, 13] check here. A null name falls back to the
		// circuit name plus a suffix.
		SensorBase? sensor = sensorIndex switch
		{
			0 => null,
			1 => CurrentSensor.CreateNew(sensorId, circuit.CircuitId, sensorName ?? $"{circuit.CircuitName}-CUR", externalId),
			2 => GroundCurrentSensor.CreateNew(sensorId, circuit.CircuitId, sensorName ?? $"{circuit.CircuitName}-GND", externalId),
			_ => RTD.CreateNew(sensorId, circuit.CircuitId, sensorName ?? $"{circuit.CircuitName}-RTD{embryxId.SensorIndex}", externalId),
		};

		if (sensor is not null)
		{
			_sensorRepository.Insert(sensor);
		}
	}

	public void CreateDuoRtd(Guid duoId, Guid circuitId, Guid sensorId, string sensorName, int sensorIndex, int sensorAddress)
	{
		if (sensorIndex < 3 || sensorIndex > 13)
		{
			throw new IndexOutOfRangeException($"RTD Sensor index must be in the range of [3, 13], " +
			                                   $"was given {sensorIndex}");
		}

		var circuit = _circuitRepository.GetById(circuitId);
		if (circuit is null)
		{
			return;
		}

		EmbryxId embryxId = new EmbryxId(circuit.ExternalId);

		var externalId = embryxId.ToSensorId(sensorIndex).ExternalId;
		// duoId goes in the position where the other methods pass circuitId, and it is also passed
		// as the last argument. The circuit lookup here only supplies the external id.
		var sensor = RTD.CreateNew(sensorId, duoId, sensorName, externalId, duoId);
		// The mapping to the duo at sensorAddress is attached before Insert, so the inserted
		// entity already carries it.
		sensor.AddDeviceMapped(new List<DeviceSensorMapping>
		{
			new DeviceSensorMapping(duoId, sensorId, sensorAddress)
		});

		if (_sensorRepository.Exists(externalId))
		{
			return;
		}

		_sensorRepository.Insert(sensor);
		_domainEventCollector.Collect(sensor.GetPendingEvents());
	}
}
