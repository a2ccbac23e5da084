/*
 * Builds the settings for a site node from its Swordfish network device. It loads that device's
 * network settings, reads the id and name of the active Swordfish device, and removes the settings
 * that are hidden at site level. An unknown id still returns a Site result with the filtered
 * settings.
 */
using Dapper;
using Microsoft.Data.SqlClient;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;
using Galvinia.TraceNetCloud.Query.Enumerations;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Settings.Models;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Settings.Queries;

namespace Galvinia.TraceNetCloud.Query.QueryHandlers.Settings.Services;

public static class SiteNodeSettingsService
{
    /// <summary>
    /// Names are compared with SettingType strings, so each entry must be the enum member's
    /// ToString form.
    /// </summary>
    private static readonly HashSet<string> _excludedSettings = new()
    {
        EmbryxNetworkDeviceSetting.IsDiversitySystem.ToString()
    };

    private const string _swordfishSql = """

    SELECT NetworkDeviceId AS Id, Name
    FROM NetworkDevice nd JOIN Device d ON d.DeviceId = nd.NetworkDeviceId AND d.DeviceType = 'Swordfish' AND EndDate IS NULL
    WHERE d.DeviceId = @nodeId

    """;

    public static NetworkNodeSettings GetSettings(SqlConnection connection, GetNetworkNodeSettingsQuery query)
    {
        var nodeSettings = DeviceSettingsService.GetDeviceSettings<EmbryxNetworkDeviceSetting>(connection, query.NodeId, DeviceType.Swordfish);

        var result = connection.Query<NetworkNodeSettings>(_swordfishSql, new { nodeId = query.NodeId }).SingleOrDefault() ?? new NetworkNodeSettings();
        result.Type = NetworkNodeType.Site;
        // Filtering runs after the database overlay, so hidden settings are removed whatever their
        // stored values.
        result.NodeSettings = nodeSettings.Where(o => !_excludedSettings.Contains(o.SettingType)).ToList();
        return result;
    }
}
