/*
 * Reverts one setting on the sensor found by id, saves the sensor when the revert raised events,
 * and forwards those events. An unknown id only logs an error naming the id and the setting.
 */
using System.Text;
using Galvinia.Logging.Interface;
using Galvinia.TraceNetCloud.Core.Domain.Events;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Sensors;
using Galvinia.TraceNetCloud.Domain.Repositories;
using Galvinia.TraceNetCloud.Domain.Services.Sensors.Definitions;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;

namespace Galvinia.TraceNetCloud.Domain.Services.Sensors;

public class RevertSensorSettingService : IRevertSensorSettingService
{
	private readonly ISensorRepository _sensorRepository;
	private readonly ILogHelper _logHelper;
	private readonly IDomainEventCollector _domainEventCollector;

	public RevertSensorSettingService(
		ISensorRepository sensorRepository,
		ILogHelper logHelper,
		IDomainEventCollector domainEventCollector)
	{
		_sensorRepository = sensorRepository;
		_logHelper = logHelper;
		_domainEventCollector = domainEventCollector;
	}

	/// <summary>
	/// deviceId is used as the sensor id for the lookup. The value reaches the entity as its
	/// ToString text, so 5 with unit "mA" is passed as "5"; the unit appears only in the error log.
	/// </summary>
	public void RevertSetting(Guid deviceId, EmbryxSensorSetting settingType, object value, string unit)
	{
		var sensor = _sensorRepository.GetById(deviceId, true);
		if (sensor is null)
		{
			var sb = new StringBuilder($"{Environment.NewLine}No {nameof(sensor)} "
			                           + "with the given Id exists: " + deviceId);

			sb.AppendLine($"{Environment.NewLine}Setting: {settingType}={value}{unit}");

			_logHelper.LogError(sb.ToString());
			return;
		}

		sensor.RevertSetting(settingType, value.ToString()!);

		// Pending events show that the revert changed something. Otherwise no update is written,
		// and Collect receives an empty set.
		if (sensor.GetPendingEvents().Any())
		{
			_sensorRepository.Update(sensor);	
		}
		_domainEventCollector.Collect(sensor.GetPendingEvents());
	}
}
