/*
 * Builds the settings for a Bonefish network node. One query reads the active device's id, name
 * and serial number. The generic device settings for that id are then loaded, and their Name and
 * SerialNumber entries are overwritten with the values from that row. All other settings keep the
 * value from the database or the metadata default.
 */
using Dapper;
using Microsoft.Data.SqlClient;
using Galvinia.TraceNetCloud.Core;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;
using Galvinia.TraceNetCloud.Query.Enumerations;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Settings.Models;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Settings.Queries;

namespace Galvinia.TraceNetCloud.Query.QueryHandlers.Settings.Services;

public static class BonefishNodeSettingsService
{
    private const string BonefishSql = """

    SELECT NetworkDeviceId AS Id, Name, d.SerialNumber
    FROM NetworkDevice nd JOIN Device d ON d.DeviceId = nd.NetworkDeviceId AND d.DeviceType = 'Bonefish' AND d.EndDate IS NULL
    WHERE d.DeviceId = @nodeId

    """;

    public static NetworkNodeSettings GetSettings(SqlConnection connection, GetNetworkNodeSettingsQuery query)
    {
        // SingleOrDefault throws if the join returns more than one row. No row gives a new default
        // object instead of null, so a Type and settings are still returned for an unknown id.
        var result = connection.Query<NetworkNodeSettings>(BonefishSql, new { nodeId = query.NodeId }).SingleOrDefault() ?? new NetworkNodeSettings();
        result.Type = NetworkNodeType.Bridge;

        var nodeSettings = DeviceSettingsService.GetDeviceSettings<EmbryxNetworkDeviceSetting>(connection, query.NodeId, DeviceType.Bonefish).ToList();
        nodeSettings.ForEach(configurationSetting =>
        {
            // Only the two identity settings are taken from the NetworkDevice/Device row, so the
            // row's values replace any stored DeviceSetting value for those names.
            configurationSetting.Value = configurationSetting.SettingType switch
            {
                nameof(EmbryxNetworkDeviceSetting.Name) => result.Name,
                nameof(EmbryxNetworkDeviceSetting.SerialNumber) => result.SerialNumber,
                _ => configurationSetting.Value
            };
        });
        result.NodeSettings = nodeSettings;

        return result;
    }
}
