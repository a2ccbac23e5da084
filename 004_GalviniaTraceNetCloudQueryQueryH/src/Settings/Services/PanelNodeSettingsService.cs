/*
 * Builds the settings for a panel node. It reads the panel's id and name, then loads the panel
 * settings for the DeviceType named like the node type. Finally it copies the Panel table's name
 * into the Name setting, so the displayed name matches that table.
 */
using Dapper;
using Microsoft.Data.SqlClient;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;
using Galvinia.TraceNetCloud.Query.Enumerations;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Settings.Models;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Settings.Queries;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;

namespace Galvinia.TraceNetCloud.Query.QueryHandlers.Settings.Services;

public static class PanelNodeSettingsService
{
    private const string PanelSql = """

    SELECT PanelId AS Id, [Name]
    FROM Panel panel
    WHERE
        PanelId = @id
    """;

    public static NetworkNodeSettings GetSettings(SqlConnection connection, GetNetworkNodeSettingsQuery query)
    {
        // Enum.Parse matches by member name and throws if no DeviceType member shares the node
        // type's name.
        var panelType = Enum.Parse<DeviceType>(query.NodeType.ToString());
        return GetSettings(connection, query.NodeId, query.NodeType, panelType);
    }

    private static NetworkNodeSettings GetSettings(SqlConnection connection, Guid id, NetworkNodeType nodeType, DeviceType panelType)
    {
        var result = connection.Query<NetworkNodeSettings>(PanelSql, new { id }).SingleOrDefault() ?? new NetworkNodeSettings();
        result.Type = nodeType;
        result.NodeSettings = DeviceSettingsService.GetDeviceSettings<EmbryxPanelSetting>(connection, id, panelType).ToList();
        result.Name = result.Name;

        // If the supported settings have no Name entry, nothing is synced. Otherwise the table
        // name replaces any stored setting value.
        var nameSetting = result.NodeSettings.FirstOrDefault(s => s.SettingType == "Name");
        if (nameSetting != null)
        {
            nameSetting.Value = result.Name;
        }
        return result;
    }
}
