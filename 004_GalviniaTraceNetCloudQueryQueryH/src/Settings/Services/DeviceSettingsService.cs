/*
 * Builds the list of configuration settings shown for one device. It starts from every setting
 * that the enum T supports for the device type and that is displayed to users, each filled from
 * its metadata defaults. It then overlays the stored values read from the database. Each stored
 * row comes back as one pipe-joined string and is parsed by ConfigurationSetting.FromDbString. It
 * is matched to a default entry by setting name. Stored rows with names outside the supported set
 * are ignored, so the result has exactly one entry per supported setting that has metadata.
 */
using System.Data;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;
using Galvinia.TraceNetCloud.Dalrevik.Extensions;
using Galvinia.TraceNetCloud.Dalrevik.Helper;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Settings.Models;
using Dapper;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;

namespace Galvinia.TraceNetCloud.Query.QueryHandlers.Settings.Services;

public static class DeviceSettingsService
{
    /// <summary>
    /// Each row is "Type|Current|Requested|Unit|CreatedDate", with nulls written as empty text. The
    /// info subquery's columns are never selected. Joining it ON 1 = 1 only requires the id to be
    /// an active Device or a Panel, otherwise no settings return. Only DeviceIndex 0 rows are read,
    /// so slot-indexed settings are excluded.
    /// </summary>
    private const string Sql = """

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
    	Device device
    	LEFT JOIN Sensor sensor ON sensor.SensorId = device.DeviceId
    	LEFT JOIN Circuit circuit ON circuit.CircuitId = device.DeviceId
    	LEFT JOIN Controller controller ON controller.ControllerId = device.DeviceId
    	LEFT JOIN NetworkDevice networkdevice ON networkdevice.NetworkDeviceId = device.DeviceId
    WHERE
    	device.DeviceId = @id AND device.EndDate IS NULL
    )
    , panelInfo (DeviceName, DeviceType) AS(
    SELECT
    	panel.[Name] AS DeviceName,
    	panel.Discriminator
    FROM
    	Panel panel
    WHERE
    	panel.PanelId = @id
    )
    SELECT setting.SettingType + '|'
    		+ ISNULL(setting.CurrentValue, '') + '|'
    		+ ISNULL(setting.RequestedValue, '') + '|'
    		+ ISNULL(setting.SettingUnit, '') + '|'
    		+ ISNULL(CAST(setting.CreatedDate AS nvarchar), '') AS [Value]
    FROM
    	DeviceSetting setting
    	JOIN (SELECT * FROM deviceInfo UNION SELECT * FROM panelInfo) AS info
    	ON 1 = 1
    WHERE DeviceId = @id AND setting.SettingType IS NOT NULL AND setting.EndDate IS NULL AND setting.DeviceIndex = 0

    """;

    /// <summary>
    /// T is the setting enum whose members and metadata define which settings exist for the device
    /// type.
    /// </summary>
    public static IEnumerable<ConfigurationSetting> GetDeviceSettings<T>(IDbConnection connection, Guid id, DeviceType deviceType) where T : Enum
    {
        var settings = SettingsHelper.GetSupportedValuesForDevice<T>(deviceType)
            .Where(o => o.DisplayToUser())
            .Select(setting =>
            {
                // Any exception while building one setting drops that setting only, so the others
                // are still returned.
                try
                {
                    var metadata = setting.EmbryxSettingMetadata();
                    if (metadata == null)
                    {
                        // Settings without metadata are dropped by the null filter further down.
                        return null!;
                    }

                    return new ConfigurationSetting
                    {
                        SettingCategory = metadata.CategoryName,
                        SettingType = setting.ToString()!,
                        SettingEnum = setting,
                        DisplayName = metadata.GetDisplayName(setting),
                        DisplayOrder = metadata.DisplayOrder,
                        Options = SettingsHelper.GetDeviceSettingOptions(deviceType, metadata),
                        IsReadOnly = InheritedSetting(deviceType, setting) || metadata.IsReadOnly,
                        IsAdvanced = metadata.IsAdvanced,
                        PlaceholderText = metadata.PlaceholderText,
                        Required = metadata.Required,
                        RegExValidation = metadata.RegExValidation,
                        Value = metadata.DefaultValue?.ToString() ?? string.Empty,
                        Unit = metadata.DefaultUnit.DisplayString()
                    };
                }
                catch
                {
                    return null!;
                }
            })
            .Where(s => s != null)
            .ToDictionary(o => o.SettingType);

        // The stored values are applied in query order, so if a name appears in more than one row,
        // the last one wins.
        foreach (var dbSetting in GetSettings(deviceType, connection, id))
        {
            if (settings.TryGetValue(dbSetting.SettingType, out var setting))
            {
                setting.Value = dbSetting.Value;
                // The default unit is kept when the stored unit is empty. Otherwise it is
                // converted to its display form.
                if (!string.IsNullOrEmpty(dbSetting.Unit))
                {
                    setting.Unit = dbSetting.Unit.ToDisplayUnit();
                }

                // Overlay the requested value information if any exist
                setting.RequestedValue = dbSetting.RequestedValue;
                setting.RequestedDate = dbSetting.RequestedDate;
            }
        }

        return settings.Values;
    }

    /// <summary>
    /// Returns false for every input, so whether a setting is read-only comes from metadata alone.
    /// </summary>
    private static bool InheritedSetting(DeviceType deviceType, Enum settingType)
    {
        return false;
    }

    /// <summary>
    /// Single-column target for the pipe-joined string that Sql produces.
    /// </summary>
    public class DbDeviceSetting
    {
        public string Value { get; set; } = null!;
    }

    /// <summary>
    /// Iterator that parses the rows lazily. The query runs when GetDeviceSettings loops over it.
    /// </summary>
    private static IEnumerable<ConfigurationSetting> GetSettings(DeviceType deviceType, IDbConnection connection, Guid id)
    {
        var dbSettings = connection.Query<DbDeviceSetting>(Sql, new { id });
        foreach (var dbSetting in dbSettings)
        {
            yield return ConfigurationSetting.FromDbString(id, deviceType, dbSetting.Value);
        }
    }
}
