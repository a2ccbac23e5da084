/*
 * Builds the configuration view of one device's settings for a circuit that belongs to a
 * controller. Handle runs one SQL batch through Dapper that returns the device's open setting rows
 * and its controller, then loads the controller's own settings through
 * ControllerNodeSettingsService on the same connection. It also builds a catalogue of every
 * user-visible EmbryxCircuitSetting the controller type supports. Stored rows are laid over
 * catalogue entries, catalogue entries with no stored row are added with their defaults,
 * controller-specific adjustments are applied, and the list is sorted by index and unit-converted.
 * The private helpers change the shared ConfigurationSetting objects in place, so the order of
 * their calls in Handle matters.
 */
using Dapper;
using Galvinia.Logging.Interface;
using Galvinia.TraceNetCloud.Core.Cqrs;
using Galvinia.TraceNetCloud.Core.Database;
using Galvinia.TraceNetCloud.Dalrevik.Attributes;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings.Values;
using Galvinia.TraceNetCloud.Dalrevik.Extensions;
using Galvinia.TraceNetCloud.Dalrevik.Helper;
using Galvinia.TraceNetCloud.Dalrevik.Model;
using Galvinia.TraceNetCloud.Query.Enumerations;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Settings.Models;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Settings.Queries;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Settings.Services;
using Microsoft.Data.SqlClient;
using ServiceStack;
using ServiceStack.Text;

namespace Galvinia.TraceNetCloud.Query.QueryHandlers.Settings;

/// <summary>
/// Query handler that turns a device id into a ConfigurationSettings object; every call opens and
/// disposes its own SqlConnection.
/// </summary>
public class GetSettingsByDeviceIdQueryHandler : IQueryHandler<GetSettingsByDeviceIdQuery, ConfigurationSettings>
{
    private readonly IConnectionStringProvider _connectionStringProvider;
    private readonly ILogHelper _logHelper;
    /// <summary>
    /// Applied last in Handle, after values have been formatted and adjusted, so conversion works
    /// on the final strings.
    /// </summary>
    private readonly IUnitConversionService _unitConversionService;

    public GetSettingsByDeviceIdQueryHandler(IConnectionStringProvider connectionStringProvider,
                                             ILogHelper logHelper,
                                             IUnitConversionService unitConversionService)
    {
        _connectionStringProvider = connectionStringProvider;
        _logHelper = logHelper;
        _unitConversionService = unitConversionService;
    }

    /// <summary>
    /// Two result sets, read in order by Handle. The first combines the device's open
    /// non-ProcessTag rows with its ProcessTag rows. Every row carries the device name and type
    /// through a cross join with deviceInfo (ON 1 = 1). If the device row is missing or has an
    /// EndDate, deviceInfo is empty and the first set has no rows. The temp table keeps only the
    /// highest SettingId per (SettingType, DeviceIndex), so each slot yields its newest open row.
    /// ProcessTag rows come from an inner join to ProcessTag by name, so rows whose current or
    /// requested value matches no tag name drop out. The UNION ALL relies on pts.* having the same
    /// column order as the first SELECT. The second set is the controller of the circuit, where
    /// both the circuit and the controller devices are open.
    /// </summary>
    private const string _sql = @"
DECLARE @recentSettingIds TABLE (SettingId bigint)
INSERT INTO @recentSettingIds
SELECT 
	MAX(SettingId) SettingId
FROM
	dbo.DeviceSetting 
WHERE
	DeviceId = @deviceId AND EndDate IS NULL
GROUP BY
	DeviceId, SettingType, DeviceIndex


;WITH deviceInfo (DeviceName, DeviceType) AS(
SELECT
	CASE
		WHEN sensor.SensorName IS NOT NULL THEN sensor.SensorName
		WHEN circuit.CircuitName IS NOT NULL THEN circuit.CircuitName
		WHEN controller.[Name] IS NOT NULL THEN controller.[Name]
		WHEN networkdevice.[Name] IS NOT NULL THEN networkdevice.[Name]
	END AS DeviceName,
	device.DeviceType
FROM
	dbo.Device device
	LEFT JOIN dbo.Sensor sensor ON sensor.SensorId = device.DeviceId
	LEFT JOIN dbo.Circuit circuit ON circuit.CircuitId = device.DeviceId
	LEFT JOIN dbo.Controller controller ON controller.ControllerId = device.DeviceId
	LEFT JOIN dbo.NetworkDevice networkdevice ON networkdevice.NetworkDeviceId = device.DeviceId
WHERE
	device.DeviceId = @deviceId
	AND device.EndDate IS NULL
)
, processTagSetting AS (
SELECT ds.DeviceIndex, ds.SettingType, ds.SettingUnit, pt.[Name] AS [Value], pt1.[Name] AS RequestedValue, ds.LastUpdatedDate AS RequestedDate
FROM
	(
		SELECT ds.DeviceIndex, ds.SettingType, ds.SettingUnit,
			CASE
				WHEN ds.CurrentValue = '' THEN '00000000-0000-0000-0000-000000000000'
				ELSE ISNULL(ds.CurrentValue, '00000000-0000-0000-0000-000000000000')
			END AS CurrentValue,
			CASE
				WHEN ds.RequestedValue = '' THEN '00000000-0000-0000-0000-000000000000'
				ELSE ISNULL(ds.RequestedValue, '00000000-0000-0000-0000-000000000000')
			END AS RequestedValue,
			ds.LastUpdatedDate
		FROM
			dbo.DeviceSetting ds 
		WHERE
			ds.DeviceId = @deviceId
			AND ds.SettingType = 'ProcessTag'
			AND ds.EndDate IS NULL
	) ds
	INNER JOIN dbo.ProcessTag pt on ds.CurrentValue = pt.Name
	INNER JOIN dbo.ProcessTag pt1 on ds.RequestedValue = pt1.Name
)
SELECT deviceInfo.DeviceName, deviceInfo.DeviceType, devicesetting.DeviceIndex, devicesetting.SettingType, devicesetting.SettingUnit AS Unit, devicesetting.CurrentValue AS [Value], devicesetting.RequestedValue, devicesetting.LastUpdatedDate AS RequestedDate
FROM
	dbo.DeviceSetting devicesetting
	JOIN @recentSettingIds settingIds ON settingIds.SettingId = devicesetting.SettingId
	JOIN deviceInfo ON 1 = 1
WHERE
	DeviceId = @deviceId
	AND devicesetting.EndDate IS NULL
	AND devicesetting.SettingType != 'ProcessTag'
UNION ALL
SELECT di.DeviceName, di.DeviceType, pts.*
FROM processTagSetting pts 
	JOIN deviceInfo di ON 1 = 1

;SELECT DISTINCT
	controller.ControllerId, controllerDevice.ExternalId, controller.ControllerType
FROM
	dbo.Circuit circuit
	JOIN dbo.Device circuitDevice ON circuitDevice.DeviceId = circuit.CircuitId AND circuitDevice.EndDate IS NULL
	JOIN dbo.Controller controller ON circuit.ControllerId = controller.ControllerId
    JOIN dbo.Device controllerDevice ON controllerDevice.DeviceId = controller.ControllerId AND controllerDevice.EndDate IS NULL
WHERE circuit.CircuitId = @deviceId
";

    /// <summary>
    /// Returns an empty ConfigurationSettings, with no name, type or settings, when the first
    /// result set has no rows.
    /// </summary>
    public ConfigurationSettings Handle(GetSettingsByDeviceIdQuery query)
    {
        var configSettings = new ConfigurationSettings();

        using var connection = new SqlConnection(_connectionStringProvider.DecryptedGenesisServerConnectionString);

        // Dapper grids must be read in the order the SELECTs appear in _sql: setting rows first,
        // controller second.
        using var result = connection.QueryMultiple(_sql, new
        {
            deviceId = query.DeviceId
        });

        var allDeviceEmbryxSettings = result.Read<DeviceSettingsView>(true).ToList();

        if (!allDeviceEmbryxSettings.Any())
        {
            return configSettings;
        }

        // Every row carries the same DeviceName and DeviceType from the cross join, so the first
        // row is enough.
        var deviceDetails = allDeviceEmbryxSettings.First();

        configSettings.DeviceName = deviceDetails.DeviceName;
        configSettings.DeviceType = deviceDetails.DeviceType;

        // Single throws unless exactly one controller row comes back, so a device that is not a
        // circuit with an open controller fails here rather than returning settings.
        var controllerInfo = result.Read<ControllerInfo>(true).Single();
        // The controller type's text must name a member of both NetworkNodeType and DeviceType, or
        // Enum.Parse throws. nodeType drives the controller-specific code, while controllerType
        // selects supported values and options.
        var nodeType = Enum.Parse<NetworkNodeType>(controllerInfo.ControllerType.ToString());
        var controllerType = Enum.Parse<DeviceType>(controllerInfo.ControllerType.ToString());
        var controllerSettings = ControllerNodeSettingsService.GetSettings(connection,
                                                                           new GetNetworkNodeSettingsQuery(Guid.Empty,
                                                                                                           controllerInfo.ControllerId,
                                                                                                           nodeType));

        // Catalogue of user-visible circuit settings for this controller type, keyed by
        // (SettingType, Index). Each entry starts with the metadata default as both Value and
        // RequestedValue and the default unit's display string.
        var allPossibleSettings = SettingsHelper.GetSupportedValuesForDevice<EmbryxCircuitSetting>(controllerType)
                                         .Where(o => o.DisplayToUser())
                                         .Select(setting =>
                                          {
                                              var metaSettings =
                                                  setting.EmbryxSettingMetadata();

                                              var isReadOnly = metaSettings.IsReadOnly;

                                              if (!isReadOnly)
                                              {
                                                  // An editable setting whose value is an enum becomes
                                                  // read-only when the controller supports none of
                                                  // that enum's values, because the user would have
                                                  // nothing to choose from.
                                                  if (metaSettings.ValueType?.IsEnum is true &&
                                                      SettingsHelper.GetSupportedValuesForDevice(metaSettings.ValueType,
                                                                                                 controllerType)
                                                                    .ToList()
                                                                    .Count == 0)
                                                  {
                                                      isReadOnly = true;
                                                  }
                                              }

                                              return new ConfigurationSetting
                                              {
                                                  SettingCategory = metaSettings.CategoryName,
                                                  SettingType = setting.ToString(),
                                                  SettingEnum = setting,
                                                  DisplayName = metaSettings.GetDisplayName(setting),
                                                  DisplayOrder = metaSettings.DisplayOrder,
                                                  Description =
                                                      metaSettings.Description,
                                                  Options =
                                                      SettingsHelper.GetDeviceSettingOptions(controllerType,
                                                                                             metaSettings),
                                                  IsReadOnly = isReadOnly,
                                                  IsAdvanced = metaSettings.IsAdvanced,
                                                  PlaceholderText = metaSettings.PlaceholderText,
                                                  Required = metaSettings.Required,
                                                  RegExValidation = metaSettings.RegExValidation,
                                                  Value = metaSettings.DefaultValue?.ToString() ?? string.Empty,
                                                  RequestedValue = metaSettings.DefaultValue?.ToString() ?? string.Empty,
                                                  Unit = metaSettings.DefaultUnit.DisplayString()
                                              };
                                          })
                                         .ToDictionary(o => (o.SettingType, o.Index));

        // Keyed by (SettingType, DeviceIndex), so the same setting at several device indexes gets
        // separate entries. Add throws if the SQL returns two rows for the same key.
        var allSettings = new Dictionary<(string, byte), ConfigurationSetting>();

        //merge settings    
        foreach (var deviceSetting in allDeviceEmbryxSettings)
        {
            // Stored rows are matched to the catalogue by the index-0 key. Rows whose type is not
            // a visible setting for this controller are dropped.
            if (!allPossibleSettings.TryGetValue((deviceSetting.SettingType, 0), out var setting))
            {
                continue;
            }
                                                                                                                
            // A squelch row is skipped when the controller offers no squelch options. Because
            // nothing was added under that type, LoadNonDatabaseSettings later adds the catalogue
            // default instead.
            if (deviceSetting.SettingType == EmbryxCircuitSetting.SquelchSetting.ToString() && !setting.Options.Any())
            {
                continue;
            }

            // Index-0 rows reuse and change the catalogue object itself. Higher indexes get a
            // copy, so each index keeps its own values and a category label that includes the
            // index.
            if (deviceSetting.DeviceIndex > 0)
            {
                setting = setting.CreateCopy();
                setting.Index = deviceSetting.DeviceIndex;
                setting.SettingCategory = GetIndexedSettingCategory(nodeType, deviceSetting, setting);
            }

            var metaData = setting.SettingEnum.EmbryxSettingMetadata();

            // Numeric values are reformatted to the metadata precision; Value and RequestedValue
            // are formatted the same way.
            setting.Value = GetFormattedValue(deviceSetting.Value, metaData);
            setting.Unit = deviceSetting.Unit;
            setting.Index = deviceSetting.DeviceIndex;
            setting.RequestedValue = GetFormattedValue(deviceSetting.RequestedValue, metaData);
            setting.RequestedDate = deviceSetting.RequestedDate;
            allSettings.Add((deviceSetting.SettingType, deviceSetting.DeviceIndex), setting);
        }

        // Must run after the merge loop, since it decides what is missing from the keys already
        // present in allSettings.
        LoadNonDatabaseSettings(allSettings, allPossibleSettings);

        // Runs after defaults are added, so controller adjustments also reach settings that have
        // no stored row.
        ModifyControllerSettings(allSettings, controllerSettings);

        configSettings.Settings = allSettings.Values.OrderBy(setting => setting.Index)
                                             .ToList();

        _unitConversionService.PerformConversion(configSettings.Settings, query.DeviceId);

        return configSettings;
    }

    /// <summary>
    /// Adds catalogue entries whose setting type has no entry at any index in allSettings. The
    /// match is on type name only, so one stored row at index 2 also suppresses that type's index-0
    /// default.
    /// </summary>
    private void LoadNonDatabaseSettings(IDictionary<(string, byte), ConfigurationSetting> allSettings,
                                         IDictionary<(string, byte), ConfigurationSetting> settings)
    {
        var loadedSettings = allSettings.Select(s => s.Key.Item1).ToList();

        var unloadedDeviceSettings = settings.Where(s => !loadedSettings.Contains(s.Key.Item1))
                                             .Select(s => s)
                                             .ToList();
        foreach (var setting in unloadedDeviceSettings)
        {
            allSettings.Add(setting.Key, setting.Value);
        }
    }

    /// <summary>
    /// Builds "Category : index". For example, category "Temperature" at index 2 gives "Temperature
    /// : 2". On HTC or HTC3, an index-1 setting whose type starts with "rtd" (any case) gives
    /// "Temperature : Local". Handle sets setting.Index to the device index before calling, so the
    /// fallback text is that index.
    /// </summary>
    private static string GetIndexedSettingCategory(NetworkNodeType controllerType,
                                                    DeviceSettingsView deviceSetting,
                                                    ConfigurationSetting setting)
    {
        var indexString = deviceSetting.DeviceIndex == 1 &&
                          new[] { NetworkNodeType.HTC, NetworkNodeType.HTC3 }.Contains(controllerType) &&
                          deviceSetting.SettingType.StartsWith("rtd", StringComparison.InvariantCultureIgnoreCase)
                              ? "Local"
                              : setting.Index.ToString();

        return $"{setting.SettingCategory} : {indexString}";
    }

    /// <summary>
    /// Rounds or pads numeric, non-enum values to DecimalPrecision places. For example, "12.5" with
    /// precision 2 becomes "12.50". Text that is not numeric, parsed with the current culture, and
    /// values of enum or non-numeric type come back unchanged.
    /// </summary>
    private static string GetFormattedValue(string originalValue, EmbryxSettingMetadataAttribute? settingMetadata)
    {
        if (settingMetadata is not null && !settingMetadata.ValueType.IsEnum &&
            settingMetadata.ValueType.IsNumericType() && decimal.TryParse(originalValue, out var numValue))
        {
            return numValue.ToString($"F{settingMetadata.DecimalPrecision}");
        }

        return originalValue;
    }

    /// <summary>
    /// Controller types not listed in the switch leave the settings untouched.
    /// </summary>
    private static void ModifyControllerSettings(IReadOnlyDictionary<(string, byte), ConfigurationSetting> circuitSettings,
                                                 NetworkNodeSettings controller)
    {
        switch (controller.Type)
        {
            case NetworkNodeType.TC1818:
            case NetworkNodeType.TC1818_SR:
                ModifyForTC1818(circuitSettings, controller);
                break;
            case NetworkNodeType.DCM:
                ModifyForDCM(circuitSettings, controller);
                break;
            case NetworkNodeType.NV910:
            case NetworkNodeType.NV920:
                ModifyForNVent900Series(circuitSettings, controller);
                break;
        }
    }

    /// <summary>
    /// Applies each setting's read adjustment to both the current and requested values. Every key's
    /// type came from an EmbryxCircuitSetting name, so Enum.Parse finds it.
    /// </summary>
    private static void ModifyForNVent900Series(IReadOnlyDictionary<(string, byte), ConfigurationSetting> circuitSettings,
                                                NetworkNodeSettings controller)
    {
        if (controller.Type is not (NetworkNodeType.NV910 or NetworkNodeType.NV920))
        {
            return;
        }

        foreach (var settingKey in circuitSettings.Keys)
        {
            var metaSettings = Enum.Parse<EmbryxCircuitSetting>(settingKey.Item1)
                                   .EmbryxSettingMetadata();

            circuitSettings[settingKey].Value = GetAdjustedValue(circuitSettings[settingKey].Value, metaSettings);
            circuitSettings[settingKey].RequestedValue = GetAdjustedValue(circuitSettings[settingKey].RequestedValue, metaSettings);
        }
    }

    /// <summary>
    /// Adds ReadAdjustment and formats to the metadata precision. For example, "10" with an
    /// adjustment of -1 and precision 1 gives "9.0". Text that does not parse is returned as is.
    /// </summary>
    private static string GetAdjustedValue(string valueString, EmbryxSettingMetadataAttribute metaSettings)
    {
        if (metaSettings.ValueType.IsNumericType() && decimal.TryParse(valueString, out var value))
        {
            return (value + metaSettings.ReadAdjustment).ToString($"F{metaSettings.DecimalPrecision}");
        }

        return valueString;
    }

    /// <summary>
    /// For each of three trip-management modes set to OneHourMinBased on the controller, relabels
    /// the matching index-0 circuit trip setting with the 90-minute variant's display name and
    /// display type. The values are left alone. ToDictionary throws if the controller lists the
    /// same setting type twice.
    /// </summary>
    private static void ModifyForTC1818(IReadOnlyDictionary<(string, byte), ConfigurationSetting> circuitSettings,
                                        NetworkNodeSettings controller)
    {
        if (controller.Type is not (NetworkNodeType.TC1818 or NetworkNodeType.TC1818_SR))
        {
            return;
        }

        // Lookup by setting type name, so each mode can be checked by its EmbryxControllerSetting
        // name.
        var settingsLookup = controller.NodeSettings.ToDictionary(o => o.SettingType);

        if (settingsLookup.TryGetValue(EmbryxControllerSetting.HPTTripManagementMode.ToString(),
                                       out var currentMaxTripSetting))
        {
            if (currentMaxTripSetting.Value == TripManagementSetting.OneHourMinBased.ToString())
            {
                if (circuitSettings.TryGetValue((EmbryxCircuitSetting.CurrentMaximumTrip.ToString(), 0),
                                                out var maxTripSetting))
                {
                    maxTripSetting.DisplayName =
                        EmbryxCircuitSetting.CurrentMaximumTrip90Minute.DisplayName();
                    maxTripSetting.DisplayType =
                        EmbryxCircuitSetting.CurrentMaximumTrip90Minute.ToString();
                }
            }
        }

        if (settingsLookup.TryGetValue(EmbryxControllerSetting.ABTripManagementMode.ToString(),
                                       out var trip1ManagementSetting))
        {
            if (trip1ManagementSetting.Value == TripManagementSetting.OneHourMinBased.ToString())
            {
                if (circuitSettings.TryGetValue(
                                                (EmbryxCircuitSetting.CurrentMaximumTrip1.ToString(), 0),
                                                out var trip1Setting))
                {
                    trip1Setting.DisplayName =
                        EmbryxCircuitSetting.CurrentMaximumTrip190Minute.DisplayName();
                    trip1Setting.DisplayType =
                        EmbryxCircuitSetting.CurrentMaximumTrip190Minute.ToString();
                }
            }
        }

        if (settingsLookup.TryGetValue(EmbryxControllerSetting.BCTripManagementMode.ToString(),
                                       out var trip2ManagementSetting))
        {
            if (trip2ManagementSetting.Value == TripManagementSetting.OneHourMinBased.ToString())
            {
                if (circuitSettings.TryGetValue(
                                                (EmbryxCircuitSetting.CurrentMaximumTrip2.ToString(), 0),
                                                out var trip2Setting))
                {
                    trip2Setting.DisplayName =
                        EmbryxCircuitSetting.CurrentMaximumTrip290Minute.DisplayName();
                    trip2Setting.DisplayType =
                        EmbryxCircuitSetting.CurrentMaximumTrip290Minute.ToString();
                }
            }
        }
    }

    /// <summary>
    /// Marks every controller node setting other than "Name" as read-only. It changes the
    /// controller's settings object, not the circuit entries passed in.
    /// </summary>
    private static void ModifyForDCM(IReadOnlyDictionary<(string, byte), ConfigurationSetting> circuitSettings,
                                     NetworkNodeSettings controller)
    {
        if (controller.Type != NetworkNodeType.DCM)
        {
            return;
        }

        foreach (var controllerSetting in controller.NodeSettings)
        {
            if (controllerSetting.SettingType != "Name")
            {
                controllerSetting.IsReadOnly = true;
            }
        }
    }

    /// <summary>
    /// Row shape for the first result set. Dapper maps columns to these properties by name, which
    /// is why the SQL aliases SettingUnit to Unit and CurrentValue to Value.
    /// </summary>
    public struct DeviceSettingsView
    {
        public string DeviceName { get; set; }
        public string DeviceType { get; set; }
        /// <summary>
        /// byte, so it fits the byte half of the dictionary keys in Handle.
        /// </summary>
        public byte DeviceIndex { get; set; }
        public string SettingType { get; set; }
        public string Unit { get; set; }
        public string Value { get; set; }
        public string RequestedValue { get; set; }
        public DateTimeOffset RequestedDate { get; set; }
    }
}
