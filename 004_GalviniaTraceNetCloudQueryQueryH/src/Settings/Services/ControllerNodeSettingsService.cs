/*
 * Builds the settings for a controller node. It reads the controller row, the controller's own
 * device settings and one row per active circuit on that controller, plus an installed-device map
 * for T2000 controllers only. The public entry point turns the node type into a DeviceType by name
 * and hands it to the private overload. That overload runs the four reads in sequence on the same
 * connection. The node type picks both the Device.DeviceType text used to find the row and whether
 * the T2000 map is loaded.
 */
using Dapper;
using Microsoft.Data.SqlClient;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;
using Galvinia.TraceNetCloud.Query.Enumerations;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Circuits.Models;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Settings.Models;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Settings.Queries;

namespace Galvinia.TraceNetCloud.Query.QueryHandlers.Settings.Services;

public static class ControllerNodeSettingsService
{
    private const string ControllerSql = """

    SELECT device.DeviceId AS Id, Name, RegistrationStatus AS [Status]
    FROM
        dbo.Controller controller
        JOIN dbo.Device device ON device.DeviceId = controller.ControllerId
    WHERE
        device.DeviceId = @controllerId
        AND device.EndDate IS NULL
        AND device.DeviceType = @controllerType

    """;

    /// <summary>
    /// rtdCounts counts active sensor mappings of type RTD per live circuit of the controller. The
    /// outer LEFT JOIN with ISNULL turns circuits without RTDs into a count of 0. The serial number
    /// is optional, so its value is null when no active SerialNumber setting exists. CircuitNumber
    /// is returned under both names.
    /// </summary>
    private const string CircuitSql = """

    ;WITH panelId AS (
    	SELECT PanelId
    	FROM
    		dbo.Controller controller
    		JOIN dbo.Device device ON device.DeviceId = controller.ControllerId AND device.EndDate IS NULL
    	WHERE ControllerId = @controllerId
    ), rtdCounts (CircuitId, rtdCount) AS (
    	SELECT circuit.CircuitId, COUNT(*) AS rtdCount
    	FROM
    		dbo.Sensor sensor
    		JOIN dbo.DeviceSensorMapping dsm on sensor.SensorId = dsm.SensorId AND dsm.EndDate IS NULL
    		JOIN dbo.Circuit circuit ON circuit.CircuitId = dsm.DeviceId AND circuit.ControllerId = @controllerId AND sensor.SensorType = 'RTD'
    		JOIN dbo.Device circuitDevice ON circuitDevice.DeviceId = circuit.CircuitId AND circuitDevice.EndDate IS NULL
    	GROUP BY
    		circuit.CircuitId
    )
    SELECT
    	circuit.CircuitId, circuit.CircuitName AS [Name], circuit.Discriminator As CircuitType, circuit.RegistrationStatus AS [Status],
    	circuit.CircuitNumber,
    	circuit.CircuitNumber AS PanelCircuitNumber,
    	serialnumber.CurrentValue AS SerialNumber,
    	ISNULL(rtdCounts.rtdCount, 0) as SensorCount
    FROM
    	dbo.Circuit circuit
    	LEFT JOIN DeviceSetting serialnumber ON serialnumber.DeviceId = circuit.CircuitId AND serialnumber.EndDate IS NULL AND serialnumber.SettingType = 'SerialNumber'
    	JOIN dbo.Device device ON device.DeviceId = circuit.CircuitId AND device.EndDate IS NULL
    	LEFT JOIN rtdCounts ON rtdCounts.CircuitId = circuit.CircuitId
    WHERE
    	circuit.ControllerId = @controllerId

    """;

    public static NetworkNodeSettings GetSettings(SqlConnection connection, GetNetworkNodeSettingsQuery query)
    {
        // Enum.Parse matches by member name and throws if the node type has no DeviceType member
        // of the same name.
        var controllerType = Enum.Parse<DeviceType>(query.NodeType.ToString());
        return GetSettings(connection, query.NodeId, query.NodeType, controllerType);
    }

    /// <summary>
    /// CircuitSerialNumbers ranks live circuits by serial value, so MapFreshness 1 is the most
    /// recently updated circuit holding that serial. InstalledDevices takes the controller's active
    /// InstalledDevice settings and links each to that circuit. It keeps only the newest row per
    /// serial value and per memory slot (DeviceIndex). For example, if slot 3 has a newer row with
    /// serial A and an older one with serial B, the older row ranks 2 by slot and is dropped. A
    /// synthetic row with no circuit, serial 0 and slot 0 is appended as the unmapped choice. Rows
    /// with serial '0' are excluded.
    /// </summary>
    private const string T2000SerialNumberMap = """

    ;WITH CircuitSerialNumbers AS (
    	SELECT circuit.CircuitId
    		,circuit.CircuitNumber
    		,circuitsetting.CurrentValue AS SerialNumber
    		,ROW_NUMBER() OVER (PARTITION BY circuitsetting.CurrentValue ORDER BY circuitsetting.LastUpdatedDate DESC) AS MapFreshness -- Attempt to eliminate duplicates by taking the newest one
    	FROM
    		dbo.Circuit circuit
    		JOIN dbo.Device circuitdevice ON circuitdevice.DeviceId = circuit.CircuitId AND circuitdevice.EndDate IS NULL
    		JOIN dbo.DeviceSetting circuitsetting ON circuitsetting.DeviceId = circuit.CircuitId AND circuitsetting.EndDate IS NULL AND circuitsetting.SettingType = 'SerialNumber'
    	WHERE circuit.ControllerId = @controllerId
    )
    ,InstalledDevices AS (
    	SELECT controllerdevice.DeviceId AS ControllerId
    		,csn.CircuitId
    		,csn.CircuitNumber
    		,controllerdevicesetting.CurrentValue AS SerialNumber
    		,controllerdevicesetting.DeviceIndex AS MemorySlot
    		,ROW_NUMBER() OVER (PARTITION BY controllerdevicesetting.DeviceId, controllerdevicesetting.CurrentValue ORDER BY controllerdevicesetting.LastUpdatedDate DESC) AS RowNumByCurrentValue
    		,ROW_NUMBER() OVER (PARTITION BY controllerdevicesetting.DeviceId, controllerdevicesetting.DeviceIndex ORDER BY controllerdevicesetting.LastUpdatedDate DESC) AS RowNumByDeviceIndex
    	FROM dbo.Device controllerdevice
    		JOIN dbo.DeviceSetting controllerdevicesetting ON controllerdevicesetting.DeviceId = controllerdevice.DeviceId AND controllerdevicesetting.EndDate IS NULL AND controllerdevicesetting.SettingType = 'InstalledDevice'
    		LEFT JOIN CircuitSerialNumbers csn ON csn.SerialNumber = controllerdevicesetting.CurrentValue AND (csn.MapFreshness = 1 OR csn.SerialNumber IS NULL)
    	WHERE controllerdevice.DeviceId = @controllerId
    		AND controllerdevice.DeviceType = 'T2000'
    		AND controllerdevice.EndDate IS NULL
    )
    SELECT @controllerId, CircuitId, CircuitNumber, SerialNumber, MemorySlot
    FROM InstalledDevices
    WHERE RowNumByCurrentValue = 1 AND RowNumByDeviceIndex = 1 AND SerialNumber <> '0'
    UNION
    SELECT @controllerId, NULL, NULL, 0, 0 -- Include the Unmapped value for selection
    ORDER BY MemorySlot

    """;

    private static NetworkNodeSettings GetSettings(SqlConnection connection, Guid id, NetworkNodeType nodeType, DeviceType controllerType)
    {
        // The type string comes from GetControllerTypeString, while the settings below use the
        // parsed DeviceType, so a TC1818_SR node finds its row as TC1818 but loads settings for
        // its own type.
        var result = connection.Query<NetworkNodeSettings>(ControllerSql, new
        {
            controllerId = id,
            controllerType = GetControllerTypeString(nodeType)
        }).SingleOrDefault() ?? new NetworkNodeSettings();
        result.Type = nodeType;
        result.NodeSettings = DeviceSettingsService.GetDeviceSettings<EmbryxControllerSetting>(connection, id, controllerType).ToList();
        // Non-T2000 controllers get an empty list instead of null.
        result.InstalledDevices = nodeType == NetworkNodeType.T2000 ?
            connection.Query<Models.SerialNumberMapping>(T2000SerialNumberMap, new { controllerId = id }).ToList() : new();
        // Circuits are loaded even when no controller row was found, because they are filtered
        // only by ControllerId.
        result.CircuitSettings = connection.Query<CircuitSetting>(CircuitSql, new { controllerId = id }).ToList();
        return result;
    }

    /// <summary>
    /// Produces the Device.DeviceType text that ControllerSql filters on. Every node type except
    /// TC1818_SR passes through by its enum name.
    /// </summary>
    private static string GetControllerTypeString(NetworkNodeType controllerType)
    {
        // Special handling for TC1818 that are in SR mode -- they should still show up as TC1818 entries, not TC1818_SR
        if (controllerType == NetworkNodeType.TC1818_SR)
        {
            return NetworkNodeType.TC1818.ToString();
        }

        return controllerType.ToString();
    }
}
