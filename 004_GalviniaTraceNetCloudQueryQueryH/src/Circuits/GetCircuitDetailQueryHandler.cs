/*
 * Holds a circuit-detail query handler: one SQL batch keyed by @circuitId, plus a constructor that
 * stores three injected services. The batch copies the circuit's live readings and latest open
 * settings into table variables, then pivots each into one column per type. Its first SELECT
 * returns at most one row, and inner joins to Device rows with no EndDate mean an ended circuit or
 * controller yields none. Its second SELECT returns the circuit's alarms whose state is not
 * 'Normal' and whose type is not 'None'. The two result sets differ in shape, so they must be read
 * in order.
 */
using Dapper;
using Microsoft.Data.SqlClient;
using Galvinia.Logging.Interface;
using Galvinia.TraceNetCloud.Core.Cqrs;
using Galvinia.TraceNetCloud.Core.Database;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Circuits.Queries;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Circuits.Views;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Helpers;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Settings.Queries;
using Galvinia.TraceNetCloud.Query.Services;

namespace Galvinia.TraceNetCloud.Query.QueryHandlers.Circuits;

public partial class GetCircuitDetailQueryHandler : IQueryHandler<GetCircuitDetailQuery, CircuitDetailView>
{
    /// <summary>
    /// All three fields are readonly and set only in the constructor, so they stay fixed for the
    /// handler's lifetime.
    /// </summary>
    private readonly ILogHelper _logHelper;

    private readonly IConnectionStringProvider _connectionStringProvider;

    private readonly ISiteSettingsProvider _siteSettingsProvider;

    /// <summary>
    /// Readings become 'Value|Unit' (12.5 in 'A' gives '12.5|A'). Settings become
    /// 'Type|Current|Requested|Unit|CreatedDate', using the highest SettingId per SettingType among
    /// rows with no EndDate and DeviceIndex 0. PIVOT keeps only the listed type names. With SQL
    /// Server's default null handling, a null part nulls the whole string. ISNULL then supplies
    /// 'NaN|' for readings, '0|' for HeaterPercentage, or a name plus four empty fields for
    /// settings, so each column keeps a fixed count of pipe-separated parts. CommError is
    /// IsAvailable XOR 1, so an available circuit (1) reports 0.
    /// </summary>
    private const string Sql = @"
DECLARE @recentReadings TABLE (DeviceId uniqueidentifier, ReadingType nvarchar(max), [Value] float, Unit nvarchar(max), ConcatValue nvarchar(max))
INSERT INTO @recentReadings
SELECT 
	@circuitId, 
	reading.ReadingType, 	
	reading.[Value], 
	reading.Unit, 
	CAST(reading.[Value] AS nvarchar) + '|' + reading.Unit
FROM
	dbo.LiveReading reading WITH (NOLOCK)
	JOIN dbo.Circuit circuit ON circuit.CircuitId = reading.DeviceId AND circuit.CircuitId = @circuitId
WHERE
	reading.DeviceIndex = 0

DECLARE @recentSettings TABLE (DeviceId uniqueidentifier, DeviceType nvarchar(max), SettingType nvarchar(max), ConcatValue nvarchar(max))
INSERT INTO @recentSettings
SELECT 
	device.DeviceId, device.DeviceType, setting.SettingType,
	setting.SettingType + '|' + setting.CurrentValue + '|' + setting.RequestedValue + '|' + setting.SettingUnit + '|' + CAST(setting.CreatedDate AS nvarchar)
FROM
	dbo.DeviceSetting setting
	JOIN (
		SELECT
			MAX(SettingId) SettingId, DeviceId, SettingType
		FROM
			dbo.DeviceSetting 
		WHERE
			DeviceId = @circuitId AND EndDate IS NULL AND DeviceIndex = 0
		GROUP BY
			DeviceId, SettingType
	) settingIds ON settingIds.SettingId = setting.SettingId
	JOIN dbo.Device device ON device.DeviceId = setting.DeviceId AND device.EndDate IS NULL and DeviceIndex = 0

DECLARE @localPanel TABLE (PanelId uniqueidentifier, Name nvarchar(2048), PanelType nvarchar(max), NetworkDeviceId uniqueidentifier)
insert into @localPanel
	select PanelId, Name, [Discriminator] as PanelType, NetworkDeviceId from dbo.Panel
	union	
	select ControllerId as PanelId, Name, 'Panel' as PanelType, NetworkDeviceId from dbo.Controller where PanelId is null

;WITH readings (
	DeviceId, 
	HeaterPercentage, 
	[Current], 
	GroundCurrent, 
	Temperature, 
	LimiterReading,
	Voltage,
	Resistance,
	[Power]) 
	AS (
		SELECT
			DeviceId, 
			PowerLevel, 
			[Current], 
			GroundCurrent, 
			Temperature, 
			LimiterReading,
			Voltage,
			Resistance,
			[Power]
		FROM  
			(SELECT DeviceId, ReadingType, ConcatValue FROM @recentReadings) AS SourceTable  
			PIVOT (MAX(ConcatValue) 
					FOR ReadingType 
					IN (
						PowerLevel, 
						[Current], 
						GroundCurrent, 
						Temperature, 
						LimiterReading, 
						Voltage,
						Resistance,
						[Power])
				) 
		AS PivotTable
	)
, settings (
	DeviceId,
	[CircuitName], 
	CircuitStatus,
	ProcessTag, 
	LockoutTagOut,
	LimiterSetpoint,
	LimiterMaximum,
	LimiterTrip,
	LowTemperatureAlarm, 
	MaintainTemperature,	
	MaxTemperature, 
	HighTemperatureAlarm, 
	HighTemperatureTrip,
	LowCurrentAlarm, 
	HighCurrentAlarm, 
	HighCurrentTrip,
	HighGroundCurrentAlarm, 
	HighGroundCurrentTrip,
	LowVoltageAlarm,
	HighVoltageAlarm,
	ResistanceNominal,
	LowResistanceAlarm,
	HighResistanceAlarm,
	PowerMaximum,
	SerialNumber)
	AS (
		SELECT
			DeviceId,
			[Name], 
			PowerState, 
			ProcessTag, 
			LockoutTagOut,
			TemperatureLimiter,
			TemperatureLimiterMaximum,
			TemperatureLimiterTrip,
			TemperatureLowAlarm, 
			TemperatureMaintain, 
			TemperatureMaximum, 
			TemperatureHighAlarm, 
			TemperatureHighTrip,
			CurrentLowAlarm, 
			CurrentHighAlarm, 
			CurrentHighTrip,
			GroundCurrentHighAlarm, 
			GroundCurrentHighTrip,
			VoltageLowAlarm,
			VoltageHighAlarm,
			ResistanceNominal,
			ResistanceLowAlarm,
			ResistanceHighAlarm,
			PowerMaximum,
			SerialNumber
		FROM  
			( SELECT DeviceId, SettingType, ConcatValue FROM @recentSettings) AS SourceTable  
			PIVOT (  
				MAX(ConcatValue) FOR SettingType IN (
					[Name], 
					PowerState, 
					ProcessTag, 
					LockoutTagOut,
					TemperatureLimiter,
					TemperatureLimiterMaximum,
					TemperatureLimiterTrip,
					TemperatureLowAlarm, 
					TemperatureMaintain, 
					TemperatureMaximum, 
					TemperatureHighAlarm, 
					TemperatureHighTrip,
					CurrentLowAlarm, 
					CurrentHighAlarm, 
					CurrentHighTrip,
					GroundCurrentHighAlarm, 
					GroundCurrentHighTrip,
					VoltageLowAlarm,
					VoltageHighAlarm,
					ResistanceNominal,
					ResistanceLowAlarm,
					ResistanceHighAlarm,
					PowerMaximum,
					SerialNumber
				)
			) AS PivotTable
)
SELECT
    circuit.ControllerId, controllerDevice.DeviceType AS ControllerType,
	circuit.CircuitId, device.ExternalId as ExternalId, circuit.CircuitNumber, CAST(circuit.IsAvailable ^ 1 AS bit) AS CommError,
	
	processTag.[Name] AS ProcessTag,
	ISNULL(settings.LockoutTagOut, 'LockoutTagOut|false|false||') LockoutTagOut,
	
	circuit.CircuitName AS DefaultCircuitName,
	circuit.Discriminator As CircuitType,

	ISNULL(settings.CircuitName, 'CircuitName||||') CircuitName,

	ISNULL(readings.HeaterPercentage, '0|') HeaterPercentage,
	ISNULL(readings.[Current], 'NaN|') [Current],
	ISNULL(readings.GroundCurrent, 'NaN|') GroundCurrent,
	ISNULL(readings.Temperature, 'NaN|') Temperature,
	ISNULL(readings.LimiterReading, 'NaN|') LimiterReading,
	ISNULL(readings.Voltage, 'NaN|') Voltage,
	ISNULL(readings.Resistance, 'NaN|') Resistance,
	ISNULL(readings.[Power], 'NaN|') [Power],

	ISNULL(settings.CircuitStatus, 'PowerState||||') CircuitStatus,
	ISNULL(settings.LimiterSetpoint, 'TemperatureLimiter||||') LimiterSetpoint,
	ISNULL(settings.LimiterMaximum, 'TemperatureLimiterMaximum||||') LimiterMaximum,
	ISNULL(settings.LimiterTrip, 'TemperatureLimiterTrip||||') LimiterTrip,
	ISNULL(settings.LowTemperatureAlarm, 'TemperatureLowAlarm||||') LowTemperatureAlarm,
	ISNULL(settings.MaintainTemperature, 'TemperatureMaintain||||') MaintainTemperature,
	ISNULL(settings.MaxTemperature, 'TemperatureMaximum||||') MaxTemperature,
	ISNULL(settings.HighTemperatureAlarm, 'TemperatureHighAlarm||||') HighTemperatureAlarm,
	ISNULL(settings.HighTemperatureTrip, 'TemperatureHighTrip||||') HighTemperatureTrip,
	ISNULL(settings.LowCurrentAlarm, 'CurrentLowAlarm||||') LowCurrentAlarm,
	ISNULL(settings.HighCurrentAlarm, 'CurrentHighAlarm||||') HighCurrentAlarm,
	ISNULL(settings.HighCurrentTrip, 'CurrentHighTrip||||') HighCurrentTrip,
	ISNULL(settings.HighGroundCurrentAlarm, 'GroundCurrentHighAlarm||||') HighGroundCurrentAlarm,
	ISNULL(settings.HighGroundCurrentTrip, 'GroundCurrentHighTrip||||') HighGroundCurrentTrip,
	ISNULL(settings.LowVoltageAlarm, 'VoltageLowAlarm||||') LowVoltageAlarm,
	ISNULL(settings.HighVoltageAlarm, 'VoltageHighAlarm||||') HighVoltageAlarm,
	ISNULL(settings.ResistanceNominal, 'ResistanceNominal||||') ResistanceNominal,
	ISNULL(settings.LowResistanceAlarm, 'ResistanceLowAlarm||||') LowResistanceAlarm,
	ISNULL(settings.HighResistanceAlarm, 'ResistanceHighAlarm||||') HighResistanceAlarm,
	ISNULL(settings.PowerMaximum, 'PowerMaximum||||') PowerMaximum,
	ISNULL(settings.SerialNumber, 'SerialNumber||||') SerialNumber
FROM
	dbo.Circuit circuit
	JOIN dbo.Device controllerDevice ON controllerDevice.DeviceId = circuit.ControllerId AND controllerDevice.EndDate IS NULL
	JOIN dbo.Device device ON device.DeviceId = circuit.CircuitId AND device.EndDate IS NULL
	LEFT JOIN dbo.ProcessTag processTag ON processTag.ProcessTagId = circuit.ProcessTagId
	LEFT JOIN readings ON readings.DeviceId = circuit.CircuitId
	LEFT JOIN settings ON settings.DeviceId = circuit.CircuitId
WHERE circuit.CircuitId = @circuitId

SELECT
	circuit.CircuitId, d.DeviceType AS CircuitType, controllerDevice.DeviceType AS ControllerType, liveAlarms.DeviceIndex, liveAlarms.AlarmType, liveAlarms.AlarmState, liveAlarms.EventDate
FROM
	dbo.Circuit circuit
	JOIN dbo.LiveAlarm liveAlarms WITH (NOLOCK) ON liveAlarms.DeviceId = circuit.CircuitId AND liveAlarms.AlarmState <> 'Normal' AND liveAlarms.DeviceId = @circuitId AND liveAlarms.AlarmType <> 'None'
	JOIN dbo.Device d ON d.DeviceId = circuit.CircuitId AND d.EndDate IS NULL
	JOIN dbo.Device controllerDevice ON controllerDevice.DeviceId = circuit.ControllerId AND controllerDevice.EndDate IS NULL
";

    /// <summary>
    /// Arguments are stored as given, with no null checks, and construction opens no connection and
    /// runs no SQL.
    /// </summary>
    public GetCircuitDetailQueryHandler(ILogHelper logHelper, IConnectionStringProvider connectionStringProvider, ISiteSettingsProvider siteSettingsProvider)
    {
        _logHelper = logHelper;
        _connectionStringProvider = connectionStringProvider;
        _siteSettingsProvider = siteSettingsProvider;
    }
}
