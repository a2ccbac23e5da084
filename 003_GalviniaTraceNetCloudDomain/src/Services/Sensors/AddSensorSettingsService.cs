/*
 * Applies a batch of setting values to the sensor found by external id, saves the sensor when it
 * raised events, and forwards those events. An unknown external id only produces an error log that
 * lists the rejected settings.
 */
using System.Text;
using Galvinia.Logging.Interface;
using Galvinia.TraceNetCloud.Core.Domain.Events;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Sensors;
using Galvinia.TraceNetCloud.Domain.Repositories;
using Galvinia.TraceNetCloud.Domain.Services.Sensors.Definitions;
using Galvinia.TraceNetCloud.Domain.ValueObjects;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;

namespace Galvinia.TraceNetCloud.Domain.Services.Sensors;

public class AddSensorSettingsService : IAddSensorSettingsService
{
	private readonly ISensorRepository _sensorRepository;
	private readonly ILogHelper _logHelper;
	private readonly IDomainEventCollector _domainEventCollector;

	public AddSensorSettingsService(
		ISensorRepository sensorRepository,
		ILogHelper logHelper,
		IDomainEventCollector domainEventCollector)
	{
		_sensorRepository = sensorRepository;
		_logHelper = logHelper;
		_domainEventCollector = domainEventCollector;
	}

	public void AddSettings(string externalId, IReadOnlyDictionary<EmbryxSensorSetting, UnitValue> settings)
	{
		SensorBase? sensor = _sensorRepository.GetByExternalId(externalId);
		if (sensor is null)
		{
			// The message opens with a newline and gets one extra line per setting in the form
			// "Setting: name=valueunit", for example a value 5 with unit "mA" prints as "5mA".
			var sb = new StringBuilder($"{Environment.NewLine}No {nameof(sensor)} " +
			                           $"with the given ExternalId exists: {externalId}");

			foreach ((EmbryxSensorSetting settingType, UnitValue unitValue) in settings)
			{
				sb.AppendLine($"{Environment.NewLine}Setting: {settingType}={unitValue.Value}{unitValue.Unit}");
			}

			_logHelper.LogError(sb.ToString());
			return;
		}

		// Settings are applied one pair at a time, and an empty dictionary leaves the sensor
		// untouched.
		foreach ((EmbryxSensorSetting settingType, UnitValue unitValue) in settings)
		{
			sensor.AddSetting(settingType, unitValue.Value, unitValue.Unit);
		}

		// Pending events are taken as the sign that at least one setting changed, so the sensor is
		// written only when there is something to save.
		if (sensor.GetPendingEvents().Any())
		{
			_sensorRepository.Update(sensor);
		}

		// Collect runs even when no update happened; in that case the event set it receives is
		// empty.
		_domainEventCollector.Collect(sensor.GetPendingEvents());
	}
}
