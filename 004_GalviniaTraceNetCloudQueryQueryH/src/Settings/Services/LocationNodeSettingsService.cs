/*
 * Reads a location's id and name and returns the name as its only setting. The setting is built
 * from the same pipe format the device settings query produces, with the name as both current and
 * requested value and an empty unit and date.
 */
using Dapper;
using Microsoft.Data.SqlClient;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;
using Galvinia.TraceNetCloud.Query.Enumerations;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Settings.Models;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Settings.Queries;

namespace Galvinia.TraceNetCloud.Query.QueryHandlers.Settings.Services;

public static class LocationNodeSettingsService
{
    private const string _sql = """

    SELECT [LocationId] AS Id, [Name]
    FROM [Location]
    WHERE [LocationId] = @nodeId
    """;

    public static NetworkNodeSettings GetSettings(SqlConnection connection, GetNetworkNodeSettingsQuery query)
    {
        var result = connection.Query<NetworkNodeSettings>(_sql, new { nodeId = query.NodeId }).SingleOrDefault() ?? new NetworkNodeSettings();
        result.Type = NetworkNodeType.Location;
        // Appends to the object's existing NodeSettings list instead of assigning a new one, so
        // that list must be non-null here.
        result.NodeSettings.Add(ConfigurationSetting.FromDbString(query.NodeId, DeviceType.Location, $"Name|{result.Name}|{result.Name}||"));

        return result;
    }
}
