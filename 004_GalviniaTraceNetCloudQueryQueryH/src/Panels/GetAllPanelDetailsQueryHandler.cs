/*
 * Builds a dictionary of panel views, each holding its circuits keyed by circuit ID, from one SQL
 * batch that returns three result sets: panels, circuits with their live readings and current
 * settings, and non-normal alarms. Controllers with no panel appear as panels of their own, keyed
 * by the controller ID. Circuit rows are turned into views in parallel. Each one also loads its
 * controller's settings over a separate connection and reads the supported circuit settings for
 * its controller type from a per-instance cache. Alarms are then merged into the circuit views,
 * and circuits are grouped under panels by panel ID. Any failure is logged and yields an empty
 * dictionary.
 */
using System.Collections.Concurrent;
using Dapper;
using Microsoft.Data.SqlClient;
using Newtonsoft.Json;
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

public class GetAllPanelDetailsQueryHandler : IQueryHandler<GetAllPanelDetailsQuery, Dictionary<Guid, PanelDetailView>>
{
	private readonly ILogHelper _logHelper;
	private readonly IConnectionStringProvider _connectionStringProvider;
	private readonly ISiteSettingsProvider _siteSettingsProvider;

	/// <summary>
	/// Per controller type, the circuit settings that type supports, keyed by the
	/// EmbryxCircuitSetting value. It is filled lazily by GetSupportedSettings and kept for the
	/// life of this handler instance. It is therefore shared across calls to Handle and across the
	/// parallel circuit workers.
	/// </summary>
	private readonly ConcurrentDictionary<DeviceType, Dictionary<Enum, ConfigurationSetting>> _deviceCircuitSettingCache = new();

	public GetAllPanelDetailsQueryHandler(ILogHelper logHelper, IConnectionStringProvider connectionStringProvider, ISiteSettingsProvider siteSettingsProvider)
	{
		_logHelper = logHelper;
		_connectionStringProvider = connectionStringProvider;
		_siteSettingsProvider = siteSettingsProvider;
	}

	/// <summary>
	/// Any exception from the query, from the parsing or from the parallel loops (which arrive
	/// wrapped in an AggregateException) is logged by its message and turned into an empty
	/// dictionary. A caller therefore sees the same result for a failure as for a site with no
	/// panels.
	/// </summary>
	public Dictionary<Guid, PanelDetailView> Handle(GetAllPanelDetailsQuery query)
	{
		try
		{
			return HandleInternal(query);
		}
		catch (Exception ex)
		{
			_logHelper.LogError(ex.Message, ex);
			return new Dictionary<Guid, PanelDetailView>();
		}
	}

	/// <summary>
	/// Returns the cached map for deviceType, building it on first use. Each supported
	/// EmbryxCircuitSetting becomes a ConfigurationSetting carrying its metadata's category,
	/// display name, order, flags and the options for this device type.
	/// </summary>
	private Dictionary<Enum, ConfigurationSetting> GetSupportedSettings(DeviceType deviceType)
	{
		if (!_deviceCircuitSettingCache.ContainsKey(deviceType))
		{
			// The check and the add are separate steps. Two workers that miss at the same time may
			// both build the map; TryAdd keeps whichever arrives first, and the indexer below
			// returns that stored one. The key is recovered by parsing SettingType, which
			// round-trips the setting's own ToString. ToDictionary throws if two settings produce
			// the same key.
			_deviceCircuitSettingCache.TryAdd(deviceType, SettingsHelper.GetSupportedValuesForDevice<EmbryxCircuitSetting>(deviceType)
				.Select(setting =>
				{
					var metadata = setting.EmbryxSettingMetadata();

					var result = new ConfigurationSetting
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

					return result;
				}).ToDictionary(o => (Enum)Enum.Parse<EmbryxCircuitSetting>(o.SettingType), o => o));
		}

		return _deviceCircuitSettingCache[deviceType];
	}

	private Dictionary<Guid, PanelDetailView> HandleInternal(GetAllPanelDetailsQuery query)
	{
		// The connection is not opened here; Dapper opens the closed connection for QueryMultiple,
		// and the using declarations dispose the grid reader and the connection when the method
		// returns.
		using var connection = new SqlConnection(_connectionStringProvider.DecryptedGenesisServerConnectionString);
		// The batch yields three result sets that must be read in this order: panels, then
		// circuits, then alarms.
		using var multi = connection.QueryMultiple(Sql, commandTimeout: 300);
		
		// Keyed by PanelId. Any repeated ID, including a panel ID equal to a panel-less
		// controller's ID, makes ToDictionary throw, and the whole call returns empty.
		var panelDetailViews = multi.Read<PanelDetailView>().ToDictionary(o => o.PanelId);
		// Holds the settings of each controller met while building circuits, keyed by controller
		// ID and then by setting type. setCircuit writes here and later reads back the entry for
		// the same circuit's controller.
		var controllers = new ConcurrentDictionary<Guid, Dictionary<string, ConfigurationSetting>>();
		
		var circuits = new ConcurrentDictionary<Guid, CircuitDetailView>();
		// setCircuit runs on several threads; each DeviceSettingsService call uses its own
		// SqlConnection.
		Parallel.ForEach(multi.Read<CircuitDto>(), circuit =>
		{
			// Keyed by circuit ID. If two rows share a circuit ID, both views are built, but only
			// the first one added is kept.
			circuits.TryAdd(circuit.CircuitId, setCircuit(circuit));
		});

		Parallel.ForEach(multi.Read<CircuitAlarmHelper.AlarmDto>(), o =>
		{
			// Alarms for circuits not loaded in the previous step are skipped. Several alarms of
			// one circuit can be merged on different threads.
			if (circuits.TryGetValue(o.CircuitId, out var circuit))
			{
				CircuitAlarmHelper.AddAlarmStateToDictionary(o, circuit.Alarms);
			}
		});

		foreach (var panelViewsValue in panelDetailViews.Values)
		{
			// Each panel scans every circuit, so the cost grows with panels times circuits. A
			// panel with no circuits gets an empty dictionary, and circuits whose PanelId matches
			// no panel row are left out of the result. Because circuits come from a
			// ConcurrentDictionary, the SQL's ordering by circuit number is not carried over.
			panelViewsValue.Circuits = circuits.Values.Where(c => c.PanelId == panelViewsValue.PanelId).ToDictionary(c => c.CircuitId);
		}

		return panelDetailViews;

		// Local function that turns one circuit row into its view. It captures controllers and the
		// handler's fields and is called concurrently.
		CircuitDetailView setCircuit(CircuitDto circuit)
		{
			// Enum.Parse throws on a controller type name that DeviceType lacks, which fails the
			// whole query.
			var controllerType = Enum.Parse<DeviceType>(circuit.ControllerType);

			using (var settingsConnection = new SqlConnection(_connectionStringProvider.DecryptedGenesisServerConnectionString))
			{
				settingsConnection.Open();
				// Every circuit opens its own connection and fetches its controller's settings,
				// even when another circuit of the same controller already did so. Only the first
				// result per controller is kept. The connection is disposed before the view is
				// built.
				controllers.TryAdd(circuit.ControllerId,DeviceSettingsService.GetDeviceSettings<EmbryxControllerSetting>(settingsConnection, circuit.ControllerId, controllerType).ToDictionary(o => o.SettingType));
			}

			// The name comes from the pivoted Name setting, passed as
			// type|current|requested|unit|created text, or as 'CircuitName||||' when the circuit
			// has none. Its requested value is used, and when that is empty the name stored on the
			// circuit row replaces it.
			var circuitName = ConfigurationSetting.FromDbString(circuit.CircuitId, controllerType, circuit.CircuitName).RequestedValue;
			var defaultCircuitName = circuit.DefaultCircuitName;
			circuitName = circuitName.IfIsEmptyUse(defaultCircuitName);
                
			var supportedSettings = GetSupportedSettings(controllerType);
			// The SQL always sends 'Circuit' here, so this throws only if DeviceType cannot parse
			// that text.
			if (!Enum.TryParse<DeviceType>(circuit.CircuitType, out var circuitType))
			{
				throw new NotSupportedException(circuit.CircuitType + " is not a supported Device Type");
			}
                
			var siteTemperatureUnit = _siteSettingsProvider.TemperatureUnitDisplay;
			
			// Readings arrive as value|unit text with one decimal, for example 21.456 with unit C
			// as '21.5|C', and as '0|' when missing. HeaterPercentage parses UnitValue's Value
			// with double.Parse, which throws on text it cannot read. Temperatures and temperature
			// settings are converted to the site's display unit. ControlBand is taken from the
			// TemperatureMaximum setting, with the extra flag set. ShowInList is false only when
			// the SerialNumber setting's Value is exactly "0".
			var circuitDetailView = new CircuitDetailView
			{
				PanelId = circuit.PanelId,
				PanelName = circuit.PanelName,
				CircuitId = circuit.CircuitId,
				ExternalId = circuit.ExternalId,
				CommError = circuit.CommError,
				ControllerType = controllerType,
				CircuitNumber = circuit.CircuitNumber,
				CircuitName = circuitName,
				CircuitType = circuitType,
				ProcessTag = circuit.ProcessTag,
				LockoutTagOut = ConfigurationSetting.FromDbString(circuit.CircuitId, controllerType, circuit.LockoutTagOut, supportedSettings),
				HeaterPercentage = double.Parse(UnitValue.FromDbString(circuit.HeaterPercentage).Value),
				Temperature = UnitValue.FromDbString(circuit.Temperature).ConvertTemperatureValue(siteTemperatureUnit),
				Current = UnitValue.FromDbString(circuit.Current),
				GroundCurrent = UnitValue.FromDbString(circuit.GroundCurrent),
				LimiterReading = UnitValue.FromDbString(circuit.LimiterReading).ConvertTemperatureValue(siteTemperatureUnit),
				CircuitStatus = ConfigurationSetting.FromDbString(circuit.CircuitId, controllerType, circuit.CircuitStatus, supportedSettings),
				LowTemperatureAlarm = ConfigurationSetting.FromDbString(circuit.CircuitId, controllerType, circuit.LowTemperatureAlarm, supportedSettings).ConvertTemperatureValue(siteTemperatureUnit),
				MaintainTemperature = ConfigurationSetting.FromDbString(circuit.CircuitId, controllerType, circuit.MaintainTemperature, supportedSettings).ConvertTemperatureValue(siteTemperatureUnit),
				ControlBand = ConfigurationSetting.FromDbString(circuit.CircuitId, controllerType, circuit.MaxTemperature, supportedSettings).ConvertTemperatureValue(siteTemperatureUnit, true),
				HighTemperatureAlarm = ConfigurationSetting.FromDbString(circuit.CircuitId, controllerType, circuit.HighTemperatureAlarm, supportedSettings).ConvertTemperatureValue(siteTemperatureUnit),
				HighTemperatureTrip = ConfigurationSetting.FromDbString(circuit.CircuitId, controllerType, circuit.HighTemperatureTrip, supportedSettings).ConvertTemperatureValue(siteTemperatureUnit),
				LowCurrentAlarm = ConfigurationSetting.FromDbString(circuit.CircuitId, controllerType, circuit.LowCurrentAlarm, supportedSettings),
				HighCurrentAlarm = ConfigurationSetting.FromDbString(circuit.CircuitId, controllerType, circuit.HighCurrentAlarm, supportedSettings),
				HighCurrentTrip = ConfigurationSetting.FromDbString(circuit.CircuitId, controllerType, circuit.HighCurrentTrip, supportedSettings),
				HighGroundCurrentAlarm = ConfigurationSetting.FromDbString(circuit.CircuitId, controllerType, circuit.HighGroundCurrentAlarm, supportedSettings),
				HighGroundCurrentTrip = ConfigurationSetting.FromDbString(circuit.CircuitId, controllerType, circuit.HighGroundCurrentTrip, supportedSettings),
				MaintainLimiter = ConfigurationSetting.FromDbString(circuit.CircuitId, controllerType, circuit.LimiterSetpoint, supportedSettings).ConvertTemperatureValue(siteTemperatureUnit),
				ShowInList = ConfigurationSetting.FromDbString(circuit.CircuitId, controllerType, circuit.SerialNumber, supportedSettings).Value != "0"
			};

			// The indexer cannot miss here, because setCircuit added or found this controller's
			// entry above.
			CircuitSettingTransformer.TransformCircuitSettings(
				circuitDetail: circuitDetailView,
				controllerType: controllerType,
				controllerSettings: controllers[circuit.ControllerId]
			);
			
			return circuitDetailView;
		}
	}

	/// <summary>
	/// Row shape of the second result set, filled by Dapper by column name. Reading columns hold
	/// value|unit text and setting columns hold five-part pipe text; none is null from the SQL,
	/// which substitutes defaults.
	/// </summary>
	public class CircuitDto
	{
		public Guid PanelId { get; set; }
		public string PanelName { get; set; }
		public string ControllerType { get; set; }
		public Guid ControllerId { get; set; }
		public Guid CircuitId { get; set; }
		public string CircuitName { get; set; }
		public string DefaultCircuitName { get; set; }
		public string CircuitType { get; set; }
		public string ExternalId { get; set; }
		/// <summary>
		/// True when the circuit's IsAvailable bit is 0; the SQL inverts it with XOR 1 and casts to
		/// bit.
		/// </summary>
		public bool CommError { get; set; }
		public int CircuitNumber { get; set; }
		public string ProcessTag { get; set; }
		public string LockoutTagOut { get; set; }

		public string HeaterPercentage { get; set; }
		public string Temperature { get; set; }
		public string Current { get; set; }
		public string GroundCurrent { get; set; }
		public string LimiterReading { get; set; }

		public string CircuitStatus { get; set; }
		public string LowTemperatureAlarm { get; set; }
		public string MaintainTemperature { get; set; }
		public string MaxTemperature { get; set; }

		public string HighTemperatureAlarm { get; set; }
		public string HighTemperatureTrip { get; set; }

		public string LowCurrentAlarm { get; set; }
		public string HighCurrentAlarm { get; set; }
		public string HighCurrentTrip { get; set; }

		public string HighGroundCurrentAlarm { get; set; }
		public string HighGroundCurrentTrip { get; set; }

		public string LimiterSetpoint { get; set; }
		public string SerialNumber { get; set; }
	}

	/// <summary>
	/// The first SELECT lists panels plus controllers with a current device row and no panel. The
	/// second pivots, per current circuit, live readings at device index 0 into 'value|unit' and
	/// current settings into 'type|current|requested|unit|created'. MAX keeps one value per type.
	/// Under SQL Server's default null concatenation, a null part nulls the whole string, so
	/// ISNULL's default applies. Circuits without a panel take their controller's ID and name, and
	/// rows are ordered by that ID, then circuit number. The third SELECT returns each current
	/// circuit's non-Normal live alarms.
	/// </summary>
	private const string Sql =
		"""

		SELECT
		    panel.PanelId, panel.[Name] AS PanelName
		FROM
		    Panel panel
		UNION ALL
		SELECT
			controller.ControllerId, controller.[Name]
		FROM
			Controller controller JOIN Device controllerdevice ON controllerdevice.DeviceId = controller.ControllerId AND controllerdevice.EndDate IS NULL
		WHERE controller.PanelId IS NULL

		;WITH currentReadings AS (
		    SELECT 
		        reading.DeviceId, reading.ReadingType,     
		        reading.[Value], reading.Unit, FORMAT(reading.[Value], 'F1') + '|' + reading.Unit AS ConcatValue
		    FROM
		        dbo.LiveReading reading
				JOIN dbo.Device d ON d.DeviceId = reading.DeviceId AND d.EndDate IS NULL AND d.DeviceType = 'Circuit'
		    WHERE
		        reading.DeviceIndex = 0
		)
		, readings (DeviceId, HeaterPercentage, [Current], GroundCurrent, Temperature, LimiterReading) AS (
		    SELECT
		        DeviceId, PowerLevel, [Current], GroundCurrent, Temperature, LimiterReading
		    FROM  
		        (SELECT DeviceId, ReadingType, ConcatValue FROM currentReadings) AS SourceTable  
		        PIVOT (MAX(ConcatValue) FOR ReadingType IN (PowerLevel, [Current], GroundCurrent, Temperature, LimiterReading)) AS PivotTable
		)
		, currentSettings AS (
		    SELECT 
		        setting.DeviceId,
		        setting.SettingType,
		        setting.SettingType + '|' + setting.CurrentValue + '|' + setting.RequestedValue + '|' + setting.SettingUnit + '|' + CAST(setting.CreatedDate AS nvarchar(34)) AS ConcatValue
		    FROM
		        dbo.DeviceSetting setting
				JOIN dbo.Device d ON d.DeviceId = setting.DeviceId AND d.EndDate IS NULL AND d.DeviceType = 'Circuit'
			WHERE setting.EndDate IS NULL
		)
		, settings (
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
		        ( SELECT DeviceId, SettingType, ConcatValue FROM currentSettings) AS SourceTable  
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
		    ISNULL(panel.PanelId, controller.ControllerId) PanelId, ISNULL(panel.[Name], controller.[Name]) PanelName,
		    circuit.ControllerId, controller.ControllerType,
		    circuit.CircuitId, circuitDevice.ExternalId, circuit.CircuitName, circuit.CircuitNumber, CAST(circuit.IsAvailable ^ 1 AS bit) AS CommError,
		    
		    processTag.[Name] AS ProcessTag,
		    ISNULL(settings.LockoutTagOut, 'LockoutTagOut|false|false||') LockoutTagOut,
		    
		    circuit.CircuitName AS DefaultCircuitName,
		    'Circuit' AS CircuitType,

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
		FROM dbo.Circuit AS circuit
			JOIN dbo.Device AS circuitDevice ON circuit.CircuitId = circuitDevice.DeviceId AND circuitDevice.EndDate IS NULL
			JOIN dbo.Controller controller ON controller.ControllerId = circuit.ControllerId
		    LEFT JOIN dbo.Panel panel ON panel.PanelId = controller.PanelId
			LEFT JOIN dbo.ProcessTag processtag ON processtag.ProcessTagId = circuit.ProcessTagId
		    LEFT JOIN readings ON readings.DeviceId = circuit.CircuitId
		    LEFT JOIN settings ON settings.DeviceId = circuit.CircuitId
		ORDER BY ISNULL(panel.PanelId, controller.ControllerId), CircuitNumber

		SELECT
		    circuit.CircuitId, d.DeviceType AS CircuitType, controllerDevice.DeviceType AS ControllerType, recentAlarms.DeviceIndex, recentAlarms.AlarmType, recentAlarms.AlarmState, recentAlarms.EventDate, serialnumber.CurrentValue AS SerialNumber
		FROM
		    dbo.Circuit AS circuit
			JOIN dbo.Device AS circuitDevice ON circuit.CircuitId = circuitDevice.DeviceId AND circuitDevice.EndDate IS NULL
		    JOIN dbo.LiveAlarm recentAlarms ON recentAlarms.DeviceId = circuit.CircuitId AND recentAlarms.AlarmState <> 'Normal'
		    JOIN dbo.Device d ON d.DeviceId = circuit.CircuitId AND d.EndDate IS NULL
		    JOIN dbo.Device controllerDevice ON controllerDevice.DeviceId = circuit.ControllerId AND controllerDevice.EndDate IS NULL
			LEFT JOIN dbo.DeviceSetting serialnumber ON serialnumber.DeviceId = d.DeviceId AND serialnumber.EndDate IS NULL AND serialnumber.SettingType = 'SerialNumber'
		""";
}
