/*
 * Answers a panel detail query with one batched SQL script that gathers the current devices under
 * a panel, or under a controller standing in for one, plus their live alarms, readings and current
 * settings, and returns a panel summary row, one flattened row per circuit and the circuit alarm
 * rows. HandleInternal reads the three result sets, builds each circuit view through Generate,
 * which parses pipe-joined strings, converts temperatures to the site unit and applies the
 * controller's settings, then attaches alarms. Handle turns any failure into a logged error and an
 * empty view. Supported circuit settings per controller type are cached on the handler instance.
 */
using System.Collections.Concurrent;
using Dapper;
using Microsoft.Data.SqlClient;
using Galvinia.Logging.Interface;
using Galvinia.TraceNetCloud.Core.Cqrs;
using Galvinia.TraceNetCloud.Core.Database;
using Galvinia.TraceNetCloud.Core.Extensions;
using Galvinia.TraceNetCloud.Domain.ValueObjects;
using Galvinia.TraceNetCloud.Dalrevik.Attributes;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings.Values;
using Galvinia.TraceNetCloud.Dalrevik.Extensions;
using Galvinia.TraceNetCloud.Dalrevik.Helper;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Circuits.Views;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Helpers;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Panels.Queries;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Panels.Views;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Settings.Models;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Settings.Services;
using Galvinia.TraceNetCloud.Query.Services;

namespace Galvinia.TraceNetCloud.Query.QueryHandlers.Panels;

/// <summary>
/// Apart from the injected services, the only state kept between queries is the supported-settings
/// cache; each query uses its own SQL connection.
/// </summary>
public class GetPanelDetailQueryHandler : IQueryHandler<GetPanelDetailQuery, PanelDetailView>
{
	private readonly ILogHelper _logHelper;
	private readonly IConnectionStringProvider _connectionStringProvider;
	private readonly ISiteSettingsProvider _siteSettingsProvider;

	const string Sql = @"
CREATE TABLE #panelChildrenIds (DeviceId uniqueidentifier, ExternalId nvarchar(16), DeviceType nvarchar(max))
INSERT INTO #panelChildrenIds
	SELECT
		device.DeviceId,
		device.ExternalId,
		device.DeviceType
	FROM
		dbo.Controller controller
		JOIN dbo.Device device ON device.DeviceId = controller.ControllerId AND device.EndDate IS NULL
	WHERE
		controller.PanelId = @panelId
UNION
	SELECT
		device.DeviceId,
		device.ExternalId,
		device.DeviceType
	FROM
		dbo.Controller controller
		JOIN dbo.Circuit circuit ON circuit.ControllerId = controller.ControllerId
		JOIN dbo.Device device ON device.DeviceId = circuit.CircuitId AND device.EndDate IS NULL
	WHERE
		controller.PanelId = @panelId or controller.ControllerId = @panelId

CREATE TABLE #recentAlarmsInPanel (DeviceId uniqueidentifier, DeviceType nvarchar(max), DeviceIndex tinyint, AlarmType nvarchar(max), AlarmState nvarchar(max), EventDate datetimeoffset(7))
INSERT INTO #recentAlarmsInPanel
SELECT 
	ids.DeviceId, ids.DeviceType, alarm.DeviceIndex, alarm.AlarmType, alarm.AlarmState, alarm.EventDate
FROM
	dbo.LiveAlarm alarm
	JOIN #panelChildrenIds ids ON ids.DeviceId = alarm.DeviceId
WHERE
	alarm.AlarmType <> 'None'


CREATE TABLE #recentReadingsInPanel (DeviceId uniqueidentifier, DeviceType nvarchar(max), ReadingType nvarchar(max), [Value] float, Unit nvarchar(max), ConcatValue nvarchar(max))
INSERT INTO #recentReadingsInPanel
SELECT 
	ids.DeviceId, ids.DeviceType, 
	reading.ReadingType, 	
	reading.[Value], reading.Unit, CAST(reading.[Value] AS nvarchar) + '|' + reading.Unit
FROM
	dbo.LiveReading reading
	JOIN #panelChildrenIds ids ON ids.DeviceId = reading.DeviceId
WHERE
	reading.DeviceIndex = 0



CREATE TABLE #recentSettingsInPanel (DeviceId uniqueidentifier, DeviceType nvarchar(max), SettingType nvarchar(max), ConcatValue nvarchar(max))
INSERT INTO #recentSettingsInPanel
SELECT 
	device.DeviceId, device.DeviceType, setting.SettingType,
	setting.SettingType + '|' + setting.CurrentValue + '|' + setting.RequestedValue + '|' + setting.SettingUnit + '|' + CAST(setting.CreatedDate AS nvarchar(34))
FROM
	dbo.vwCurrentSettings setting
	JOIN #panelChildrenIds device ON device.DeviceId = setting.DeviceId


CREATE TABLE #localPanel (PanelId uniqueidentifier, Name nvarchar(2048), PanelType nvarchar(max))
if exists (select * from Panel where PanelId = @panelId)
	insert into #localPanel
	select PanelId, Name, [Discriminator] as PanelType from dbo.Panel where PanelId = @panelId
else
	insert into #localPanel
	select @panelId, Name, 'Panel' as PanelType from dbo.Controller where ControllerId = @panelId


;WITH circuitAlarms (DeviceId, AlarmState, AlarmCount) AS (
	SELECT DeviceId, AlarmState, COUNT(AlarmType) AS AlarmCount
	FROM #recentAlarmsInPanel
		JOIN dbo.Circuit ON CircuitId = DeviceId
	GROUP BY DeviceId, AlarmState
),
panelCircuits (PanelId, NumberOfActiveAlarms, NumberOfAcknowledgingAlarms, NumberOfClearingAlarms, NumberOfAcknowledgedAlarms) AS (
	SELECT
		PanelId, ISNULL(Active, 0), ISNULL(Acknowledging, 0), ISNULL(Clearing, 0), ISNULL(Acknowledged, 0)
	FROM  
		(SELECT @panelId PanelId, AlarmState, AlarmCount FROM circuitAlarms) AS SourceTable  
		PIVOT (SUM(AlarmCount) FOR AlarmState IN (Active, Acknowledging, Clearing, Acknowledged)) AS PivotTable
)
SELECT
	panel.PanelId, panel.[Name] AS PanelName, panel.PanelType,
	ISNULL(panelCircuits.NumberOfActiveAlarms + panelCircuits.NumberOfAcknowledgingAlarms + panelCircuits.NumberOfClearingAlarms, 0) AS NewAlarms,
	ISNULL(panelCircuits.NumberOfAcknowledgedAlarms, 0) AS AcknowledgedAlarms,
    0 AS Comms,
	0 AS Notes
FROM
	#localPanel panel
	LEFT JOIN panelCircuits ON panelCircuits.PanelId = panel.PanelId
WHERE
	panel.PanelId = @panelId


;WITH readings (DeviceId, HeaterPercentage, [Current], GroundCurrent, Temperature, LimiterReading) AS (
	SELECT
		DeviceId, PowerLevel, [Current], GroundCurrent, Temperature, LimiterReading
	FROM  
		(SELECT DeviceId, ReadingType, ConcatValue FROM #recentReadingsInPanel) AS SourceTable  
		PIVOT (MAX(ConcatValue) FOR ReadingType IN (PowerLevel, [Current], GroundCurrent, Temperature, LimiterReading)) AS PivotTable
),
settings (
	DeviceId,
	[CircuitName], CircuitStatus, ProcessTag, LockoutTagOut, LimiterSetpoint,
	LowTemperatureAlarm, MaintainTemperature, MaxTemperature, HighTemperatureAlarm, HighTemperatureTrip,
	LowCurrentAlarm, HighCurrentAlarm, HighCurrentTrip,
	HighGroundCurrentAlarm, HighGroundCurrentTrip, SerialNumber)
AS (
	SELECT
		DeviceId,
		[Name], PowerState, ProcessTag, LockoutTagOut, TemperatureLimiter,
		TemperatureLowAlarm, TemperatureMaintain, TemperatureMaximum, TemperatureHighAlarm, TemperatureHighTrip,
		CurrentLowAlarm, CurrentHighAlarm, CurrentHighTrip,
		GroundCurrentHighAlarm, GroundCurrentHighTrip, SerialNumber
	FROM  
		( SELECT DeviceId, SettingType, ConcatValue FROM #recentSettingsInPanel) AS SourceTable  
		PIVOT (  
			MAX(ConcatValue) FOR SettingType IN (
				[Name], PowerState, ProcessTag, LockoutTagOut, TemperatureLimiter,
				TemperatureLowAlarm, TemperatureMaintain, TemperatureMaximum, TemperatureHighAlarm, TemperatureHighTrip,
				CurrentLowAlarm, CurrentHighAlarm, CurrentHighTrip,
				GroundCurrentHighAlarm, GroundCurrentHighTrip, SerialNumber
			)
		) AS PivotTable
)
SELECT
    circuit.ControllerId, controllerDevice.DeviceType AS ControllerType,
	circuit.CircuitId, ids.ExternalId as ExternalId, circuit.CircuitNumber, CAST(circuit.IsAvailable ^ 1 AS bit) AS CommError,
	
	processTag.[Name] AS ProcessTag,
	ISNULL(settings.LockoutTagOut, 'LockoutTagOut|false|false||') LockoutTagOut,
	
	circuit.CircuitName AS DefaultCircuitName,
	circuit.Discriminator As CircuitType,

	ISNULL(settings.CircuitName, 'CircuitName||||') CircuitName,

	ISNULL(readings.HeaterPercentage, '0|') HeaterPercentage,
	ISNULL(readings.[Current], '0|') [Current],
	ISNULL(readings.GroundCurrent, '0|') GroundCurrent,
	ISNULL(readings.Temperature, '0|') Temperature,
	ISNULL(readings.LimiterReading, '0|') LimiterReading,

	ISNULL(settings.CircuitStatus, 'PowerState||||') CircuitStatus,
	ISNULL(settings.LimiterSetpoint, 'TemperatureLimiter||||') LimiterSetpoint,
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
	ISNULL(settings.SerialNumber, 'SerialNumber||||') SerialNumber
FROM
	dbo.Circuit circuit
	JOIN dbo.Device controllerDevice ON controllerDevice.DeviceId = circuit.ControllerId AND controllerDevice.EndDate IS NULL
	JOIN #panelChildrenIds ids ON ids.DeviceId = circuit.CircuitId
	LEFT JOIN dbo.ProcessTag processTag ON processTag.ProcessTagId = circuit.ProcessTagId
	LEFT JOIN readings ON readings.DeviceId = circuit.CircuitId
	LEFT JOIN settings ON settings.DeviceId = circuit.CircuitId

SELECT
	circuit.CircuitId, d.DeviceType AS CircuitType, controllerDevice.DeviceType AS ControllerType, recentAlarms.DeviceIndex, recentAlarms.AlarmType, recentAlarms.AlarmState, recentAlarms.EventDate
FROM
	dbo.Circuit circuit
	JOIN #recentAlarmsInPanel recentAlarms ON recentAlarms.DeviceId = circuit.CircuitId AND recentAlarms.AlarmState <> 'Normal'
	JOIN dbo.Device d ON d.DeviceId = circuit.CircuitId AND d.EndDate IS NULL
	JOIN dbo.Device controllerDevice ON controllerDevice.DeviceId = circuit.ControllerId AND controllerDevice.EndDate IS NULL

DROP TABLE #panelChildrenIds
DROP TABLE #recentAlarmsInPanel
DROP TABLE #recentReadingsInPanel
DROP TABLE #recentSettingsInPanel
DROP TABLE #localPanel";

	/// <summary>
	/// Keyed by controller type, mapping each supported circuit setting enum to its display
	/// metadata; filled lazily by GetSupportedSettings and never cleared, so it lives as long as
	/// the handler and is shared by concurrent queries.
	/// </summary>
	private readonly ConcurrentDictionary<DeviceType, Dictionary<Enum, ConfigurationSetting>> _deviceCircuitSettingCache = new();
	
	public GetPanelDetailQueryHandler(ILogHelper logHelper, IConnectionStringProvider connectionStringProvider, ISiteSettingsProvider siteSettingsProvider)
	{
		_logHelper = logHelper;
		_connectionStringProvider = connectionStringProvider;
		_siteSettingsProvider = siteSettingsProvider;
	}

	/// <summary>
	/// Any exception, including parse failures for unknown device types inside Generate, is logged
	/// with its message and turned into an empty PanelDetailView with an empty Circuits dictionary,
	/// the same result as a panel id that matches nothing.
	/// </summary>
	public PanelDetailView Handle(GetPanelDetailQuery query)
	{
		try
		{
			return HandleInternal(query);
		}
		catch (Exception ex)
		{
			_logHelper.LogError(ex.Message, ex);
			return new PanelDetailView();
		}
	}

	/// <summary>
	/// Builds the setting map for a device type on first use; two threads can both build it, TryAdd
	/// keeps the first, and both then read that stored copy. Each key is the enum parsed back from
	/// SettingType, which is the setting's own ToString, so key and SettingEnum match.
	/// </summary>
	private Dictionary<Enum, ConfigurationSetting> GetSupportedSettings(DeviceType deviceType)
	{
		if (!_deviceCircuitSettingCache.ContainsKey(deviceType))
		{
			_deviceCircuitSettingCache.TryAdd(deviceType, SettingsHelper.GetSupportedValuesForDevice<EmbryxCircuitSetting>(deviceType)
				.Select<EmbryxCircuitSetting, ConfigurationSetting>(setting =>
				{
					// The metadata drives category, display name, order and the read-only and
					// advanced flags; Options also depends on the device type.
					var metadata = setting.EmbryxSettingMetadata();
					return new ConfigurationSetting()
					{
						SettingCategory = metadata.CategoryName,
						SettingType = setting.ToString(),
						SettingEnum = setting,
						DisplayName = metadata.GetDisplayName(setting),
						DisplayOrder = metadata.DisplayOrder,
						Options = SettingsHelper.GetDeviceSettingOptions(deviceType, metadata),
						IsReadOnly = metadata.IsReadOnly,
						IsAdvanced = metadata.IsAdvanced
					};
				})
				.ToDictionary<ConfigurationSetting, Enum>(o => Enum.Parse<EmbryxCircuitSetting>(o.SettingType)));
		}
		// Entries are never removed, so the indexer finds the value after either branch.
		return _deviceCircuitSettingCache[deviceType];
	}

	/// <summary>
	/// Reads the result sets in order, builds the circuit views, then merges alarms; Generate is a
	/// local function that shares the connection and the controllers map.
	/// </summary>
	private PanelDetailView HandleInternal(GetPanelDetailQuery query)
	{
		// The same connection object is later handed to DeviceSettingsService from Generate.
		using var connection = new SqlConnection(_connectionStringProvider.DecryptedGenesisServerConnectionString);
		// The script yields three result sets that must be read in this order: panel summary,
		// circuit rows, alarm rows. In the summary, alarm counts per state are summed over all
		// circuits; NewAlarms adds Active, Acknowledging and Clearing, so 2 Active, 1 Clearing and
		// 4 Acknowledged give NewAlarms 3 and AcknowledgedAlarms 4, while Comms and Notes are
		// always 0.
		using var reader = connection.QueryMultiple(Sql, new { panelId = query.PanelId });
		// The summary row comes from #localPanel, which holds the Panel row or, failing that, the
		// Controller row typed 'Panel'; an id matching neither gives no row and an empty view, and
		// more than one row throws into Handle's catch.
		var panel = reader.Read<PanelDetailView>().SingleOrDefault();
		if (panel == null)
		{
			return new PanelDetailView();
		}


		// Controller settings are kept once per controller; each circuit of the same controller
		// queries them and the first TryAdd wins.
		var controllers = new ConcurrentDictionary<Guid, Dictionary<string, ConfigurationSetting>>();
		// Keyed by circuit id; the first view added for an id is kept.
		var circuits = new ConcurrentDictionary<Guid, CircuitDetailView>();

		// Both result sets are buffered into lists before the reader is disposed, since a grid
		// reader only moves forward and can't be read after disposal.
		var circuitRows = reader.Read<CircuitDto>().ToList();
		var alarmRows = reader.Read<CircuitAlarmHelper.AlarmDto>().ToList();
		reader.Dispose();

		// Generate issues further queries on the same connection through DeviceSettingsService,
		// so circuits are built one at a time after the multi-result reader is closed.
		foreach (var circuit in circuitRows)
		{
			// A repeated CircuitId would still run Generate, but TryAdd would drop the second
			// view.
			circuits.TryAdd(circuit.CircuitId, Generate(circuit));
		}

		// Alarm rows are applied in parallel; each row adds its state to the Alarms collection of
		// the circuit view it names.
		Parallel.ForEach(alarmRows, o =>
		{
			// Alarm rows for circuits that got no view are skipped.
			if (!circuits.ContainsKey(o.CircuitId))
			{
				return;
			}
			
			if (circuits.TryGetValue(o.CircuitId, out var circuit))
			{
				CircuitAlarmHelper.AddAlarmStateToDictionary(o, circuit.Alarms);
			}
		});

		// Copied into a plain Dictionary for the view.
		panel.Circuits = circuits.ToDictionary(o => o.Key, o => o.Value);
		
		return panel;

		CircuitDetailView Generate(CircuitDto circuit)
		{
			// Enum.Parse throws on an unknown or null controller type, which aborts the whole
			// panel through Handle's catch.
			var parsedControllerType = Enum.Parse<DeviceType>(circuit.ControllerType);
			
			// The controller settings map is keyed by the SettingType string, so ToDictionary
			// throws if the service returns one type twice.
			controllers.TryAdd(
				circuit.ControllerId,
				DeviceSettingsService.GetDeviceSettings<EmbryxControllerSetting>(connection, circuit.ControllerId, parsedControllerType)
					.ToDictionary(o => o.SettingType));

			// The circuit name is the requested value of the Name setting, parsed without the
			// supported-settings map.
			var circuitName = ConfigurationSetting.FromDbString(circuit.CircuitId, parsedControllerType, circuit.CircuitName).RequestedValue;
			var defaultName = circuit.DefaultCircuitName;

			// An empty name, as when the SQL default 'CircuitName||||' is used, falls back to
			// dbo.Circuit's own CircuitName.
			circuitName = circuitName.IfIsEmptyUse(defaultName);

			// Supported settings are looked up by controller type, not circuit type, so all
			// circuits under one controller type share one map.
			var supportedSettings = GetSupportedSettings(parsedControllerType);

			// Circuit type comes from dbo.Circuit.Discriminator; an unknown value throws
			// NotSupportedException, caught in Handle.
			if (!Enum.TryParse(circuit.CircuitType, out DeviceType parsedCircuitType))
			{
				throw new NotSupportedException($"{circuit.CircuitType} is not a supported Device Type");
			}

			// Temperature readings and temperature settings are converted to this site unit;
			// current and ground current values keep their stored unit.
			var temperatureUnit = _siteSettingsProvider.TemperatureUnitDisplay;
			
			// HeaterPercentage takes the value part of 'Value|Unit' with double.Parse, so the
			// default '0|' gives 0. ControlBand is built from the MaxTemperature column with the
			// extra true argument to ConvertTemperatureValue, MaintainLimiter from
			// LimiterSetpoint, and ShowInList is false only when the SerialNumber setting's Value
			// is the string "0".
			var circuitView = new CircuitDetailView
			{
				CircuitId = circuit.CircuitId,
				ExternalId = circuit.ExternalId,
				CommError = circuit.CommError,
				ControllerType = parsedControllerType,
				CircuitNumber = circuit.CircuitNumber,
				CircuitName = circuitName,
				CircuitType = parsedCircuitType,
				ProcessTag = circuit.ProcessTag,
				LockoutTagOut = ConfigurationSetting.FromDbString(circuit.CircuitId, parsedControllerType, circuit.LockoutTagOut, supportedSettings),
				HeaterPercentage = double.Parse(UnitValue.FromDbString(circuit.HeaterPercentage).Value),
				Temperature = UnitValue.FromDbString(circuit.Temperature).ConvertTemperatureValue(temperatureUnit),
				Current = UnitValue.FromDbString(circuit.Current),
				GroundCurrent = UnitValue.FromDbString(circuit.GroundCurrent),
				LimiterReading = UnitValue.FromDbString(circuit.LimiterReading).ConvertTemperatureValue(temperatureUnit),
				CircuitStatus = ConfigurationSetting.FromDbString(circuit.CircuitId, parsedControllerType, circuit.CircuitStatus, supportedSettings),
				LowTemperatureAlarm = ConfigurationSetting.FromDbString(circuit.CircuitId, parsedControllerType, circuit.LowTemperatureAlarm, supportedSettings).ConvertTemperatureValue(temperatureUnit),
				MaintainTemperature = ConfigurationSetting.FromDbString(circuit.CircuitId, parsedControllerType, circuit.MaintainTemperature, supportedSettings).ConvertTemperatureValue(temperatureUnit),
				ControlBand = ConfigurationSetting.FromDbString(circuit.CircuitId, parsedControllerType, circuit.MaxTemperature, supportedSettings).ConvertTemperatureValue(temperatureUnit, true),
				HighTemperatureAlarm = ConfigurationSetting.FromDbString(circuit.CircuitId, parsedControllerType, circuit.HighTemperatureAlarm, supportedSettings).ConvertTemperatureValue(temperatureUnit),
				HighTemperatureTrip = ConfigurationSetting.FromDbString(circuit.CircuitId, parsedControllerType, circuit.HighTemperatureTrip, supportedSettings).ConvertTemperatureValue(temperatureUnit),
				LowCurrentAlarm = ConfigurationSetting.FromDbString(circuit.CircuitId, parsedControllerType, circuit.LowCurrentAlarm, supportedSettings),
				HighCurrentAlarm = ConfigurationSetting.FromDbString(circuit.CircuitId, parsedControllerType, circuit.HighCurrentAlarm, supportedSettings),
				HighCurrentTrip = ConfigurationSetting.FromDbString(circuit.CircuitId, parsedControllerType, circuit.HighCurrentTrip, supportedSettings),
				HighGroundCurrentAlarm = ConfigurationSetting.FromDbString(circuit.CircuitId, parsedControllerType, circuit.HighGroundCurrentAlarm, supportedSettings),
				HighGroundCurrentTrip = ConfigurationSetting.FromDbString(circuit.CircuitId, parsedControllerType, circuit.HighGroundCurrentTrip, supportedSettings),
				MaintainLimiter = ConfigurationSetting.FromDbString(circuit.CircuitId, parsedControllerType, circuit.LimiterSetpoint, supportedSettings).ConvertTemperatureValue(temperatureUnit),
				ShowInList = ConfigurationSetting.FromDbString(circuit.CircuitId, parsedControllerType, circuit.SerialNumber, supportedSettings).Value != "0"
			};

			// The controllers entry exists here because this same call added it, or an earlier
			// call for the same controller did, before reaching this point.
			CircuitSettingTransformer.TransformCircuitSettings(circuitView, parsedControllerType, controllers[circuit.ControllerId]);

			return circuitView;
		}
	}
	
	/// <summary>
	/// Dapper fills this from the second result set by column alias, so renaming an alias in Sql
	/// leaves the matching property null. The setting columns hold
	/// 'SettingType|CurrentValue|RequestedValue|Unit|CreatedDate' strings and the reading columns
	/// hold 'Value|Unit'.
	/// </summary>
	public class CircuitDto
	{
		public string? ControllerType { get; set; }
		public Guid ControllerId { get; set; }
		public Guid CircuitId { get; set; }
		public string? CircuitName { get; set; }
		public string? DefaultCircuitName { get; set; }
		public string? CircuitType { get; set; }
		public string? ExternalId { get; set; }
		/// <summary>
		/// Set in SQL as IsAvailable XOR 1, so true when the circuit is not available.
		/// </summary>
		public bool CommError { get; set; }
		public int CircuitNumber { get; set; }
		public string? ProcessTag { get; set; }
		/// <summary>
		/// Defaults to 'LockoutTagOut|false|false||' when the circuit has no such setting.
		/// </summary>
		public string? LockoutTagOut { get; set; }
		public string? HeaterPercentage { get; set; }
		public string? Temperature { get; set; }
		public string? Current { get; set; }
		public string? GroundCurrent { get; set; }
		public string? LimiterReading { get; set; }
		public string? CircuitStatus { get; set; }
		public string? LowTemperatureAlarm { get; set; }
		public string? MaintainTemperature { get; set; }
		/// <summary>
		/// Feeds ControlBand in Generate.
		/// </summary>
		public string? MaxTemperature { get; set; }
		public string? HighTemperatureAlarm { get; set; }
		public string? HighTemperatureTrip { get; set; }
		public string? LowCurrentAlarm { get; set; }
		public string? HighCurrentAlarm { get; set; }
		public string? HighCurrentTrip { get; set; }
		public string? HighGroundCurrentAlarm { get; set; }
		public string? HighGroundCurrentTrip { get; set; }
		/// <summary>
		/// Read in Generate only to set ShowInList.
		/// </summary>
		public string? SerialNumber { get; set; }
		/// <summary>
		/// Feeds MaintainLimiter in Generate.
		/// </summary>
		public string? LimiterSetpoint { get; set; }
	}
}
