/*
 * Builds the list of fields a user fills in to create a device under a parent node. The query's
 * NodeType is mapped by name to a DeviceType, and each supported, user-visible
 * DeviceCreationSettings value becomes a ConfigurationSetting filled from its metadata attribute.
 * Name, starting circuit number and CANbus or Modbus address then get defaults, the numeric ones
 * computed by SQL that finds the first free number under the parent. For HTC and HTC3 the
 * HardwareId options come from the NGC 40 CANbus address handler, and an empty result makes that
 * field read-only.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dapper;
using Microsoft.Data.SqlClient;
using Galvinia.Logging.Interface;
using Galvinia.TraceNetCloud.Core.Cqrs;
using Galvinia.TraceNetCloud.Core.Database;
using Galvinia.TraceNetCloud.Core.Extensions;
using Galvinia.TraceNetCloud.Dalrevik.Attributes;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;
using Galvinia.TraceNetCloud.Dalrevik.Extensions;
using Galvinia.TraceNetCloud.Dalrevik.Helper;
using Galvinia.TraceNetCloud.Dalrevik.Model;
using Galvinia.TraceNetCloud.Query.Enumerations;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Panels.Queries;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Settings.Models;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Settings.Queries;

namespace Galvinia.TraceNetCloud.Query.QueryHandlers.Settings;

public class GetDeviceCreationSettingsQueryHandler : IQueryHandler<GetDeviceCreationSettingsQuery, List<ConfigurationSetting>>
{
    private readonly ILogHelper _logHelper;
    private readonly IConnectionStringProvider _connectionStringProvider;
    private readonly IQueryHandler<GetNgc40CanbusAddressOptionsQuery, List<SettingOption>> _ngc40CanbusAddressOptionsQueryHandler;

    public GetDeviceCreationSettingsQueryHandler(ILogHelper logHelper, IConnectionStringProvider connectionStringProvider, IQueryHandler<GetNgc40CanbusAddressOptionsQuery, List<SettingOption>> ngc40CanbusAddressOptionsQueryHandler)
    {
        _logHelper = logHelper;
        _connectionStringProvider = connectionStringProvider;
        _ngc40CanbusAddressOptionsQueryHandler = ngc40CanbusAddressOptionsQueryHandler;
    }

    public List<ConfigurationSetting> Handle(GetDeviceCreationSettingsQuery query)
    {
        // The mapping goes through the enum name, so a NodeType with no DeviceType of the same
        // name yields an empty list.
        if (!Enum.TryParse(query.NodeType.ToString(), out DeviceType deviceType))
        {
            return new List<ConfigurationSetting>();
        }

        var settings = SettingsHelper.GetSupportedValuesForDevice<DeviceCreationSettings>(deviceType);

        var newSettings = new List<ConfigurationSetting>();

        foreach (var setting in settings.Where(o => o.DisplayToUser()))
        {
            var metadata = setting.EmbryxSettingMetadata();
            var options = GetOptions(setting, query.ParentId, deviceType, metadata);

            var newSetting = new ConfigurationSetting
            {
                SettingType = setting.ToString(),
                SettingEnum = setting,
                DisplayName = metadata.DisplayName ?? setting.ToString(),
                DisplayOrder = metadata.DisplayOrder,
                Options = options,
                PlaceholderText = metadata.PlaceholderText,
                Required = metadata.Required,
                RegExValidation = metadata.RegExValidation,
                Value = metadata.DefaultValue?.ToString() ?? string.Empty
            };

            // Overrides Value for four settings, each numeric one costing its own database query;
            // every other setting keeps the metadata default or an empty string.
            LoadDefaults(newSetting, setting);

            void LoadDefaults(ConfigurationSetting newSetting, DeviceCreationSettings creationSetting)
            {
                newSetting.Value = creationSetting switch
                {
                    DeviceCreationSettings.Name => query.Name,
                    DeviceCreationSettings.StartingCircuitNumber => GetDefaultStartingPanelCircuitNumber(query.ParentId).ToString(),
                    DeviceCreationSettings.CANbusAddress => GetDefaultStartingBusAddress(query.ParentId, GetMinAddress()).ToString(),
                    DeviceCreationSettings.ModbusAddress => GetDefaultStartingBusAddress(query.ParentId).ToString(),
                    _ => newSetting.Value
                };
            }

            int GetMinAddress()
            {
                // DTM devices start CANbus addresses at 20, so with 20 and 21 taken the default
                // becomes 22; other types start at 1.
                return query.NodeType == NetworkNodeType.DTM ? 20 : 1;
            }

            newSettings.Add(newSetting);
        }


        // For NGC 40 lets at the last second apply current canbus addresses.
        switch (deviceType)
        {
            case DeviceType.HTC:
            case DeviceType.HTC3:
                // Options are replaced with a fresh result from the same handler GetOptions used;
                // with no options left the field is locked and the placeholder explains why.
                if (newSettings.TryGetSingle(setting => setting.SettingType == DeviceCreationSettings.HardwareId.ToString(), out var canbusAddress))
                {
                    canbusAddress.Options = _ngc40CanbusAddressOptionsQueryHandler.Handle(new GetNgc40CanbusAddressOptionsQuery(query.ParentId));
                    if(!canbusAddress.Options.Any())
                    {
                        canbusAddress.IsReadOnly = true;
                        canbusAddress.PlaceholderText = "No available Canbus addresses were found";
                    }
                }
                break;
        }

        return newSettings;
    }

    private List<SettingOption> GetOptions(DeviceCreationSettings setting, Guid parentId, DeviceType deviceType, EmbryxSettingMetadataAttribute metadata)
    {
        // Only HardwareId draws its options from the database handler; every other setting takes
        // them from SettingsHelper using the device type and metadata.
        var options = setting switch
        {
            DeviceCreationSettings.HardwareId => _ngc40CanbusAddressOptionsQueryHandler.Handle(new GetNgc40CanbusAddressOptionsQuery(parentId)),
            _ => SettingsHelper.GetDeviceSettingOptions(deviceType, metadata).ToList()
        };

        return options;
    }

    /// <summary>
    /// If parentId is a controller, returns the lowest active circuit number on it; otherwise
    /// treats parentId as a panel and returns the smallest candidate up to 1000 not used by any
    /// active circuit on its active controllers, so used {1, 2, 4} gives 3.
    /// </summary>
    private int GetDefaultStartingPanelCircuitNumber(Guid parentId)
    {
        using var connection = new SqlConnection(_connectionStringProvider.DecryptedGenesisServerConnectionString);

        var query = @"
;WITH ControllerPanel AS (
    SELECT TOP (1) PanelId
    FROM dbo.Controller 
    WHERE ControllerId = @parentId
),
CircuitsByController AS (
    SELECT MIN(c.CircuitNumber) AS CircuitNumber
    FROM dbo.vwActiveCircuits c 
    WHERE c.ControllerId = @parentId
),
NumberSequence AS (
    SELECT TOP (1000) 
        ROW_NUMBER() OVER (ORDER BY s1.object_id) AS Number
    FROM 
        sys.all_objects AS s1 
    CROSS JOIN 
        sys.all_objects AS s2
),
UsedCircuitNumbers AS (
    SELECT DISTINCT 
        circuit.CircuitNumber
    FROM 
        dbo.Panel p
    JOIN 
        dbo.vwActiveControllers c ON c.PanelId = p.PanelId
    JOIN 
        dbo.vwActiveCircuits circuit ON circuit.ControllerId = c.ControllerId
    WHERE 
        p.PanelId = @parentId
),
FirstAvailableCircuit AS (
    SELECT 
        CASE 
            WHEN EXISTS (SELECT 1 FROM dbo.Controller WHERE ControllerId = @parentId)
            THEN (SELECT CircuitNumber FROM CircuitsByController)
            ELSE (SELECT MIN(ns.Number) AS FirstUnassignedCircuitNumber
					FROM 
						NumberSequence ns
						LEFT JOIN UsedCircuitNumbers ucn ON ns.Number = ucn.CircuitNumber
					WHERE 
						ucn.CircuitNumber IS NULL)
        END AS FirstCircuitNumber
)
SELECT ISNULL(FirstCircuitNumber, 1) FROM FirstAvailableCircuit;
";

        // ISNULL in the SQL turns a missing controller circuit or a fully used sequence into 1.
        var startingCircuitNumber = connection.QueryFirstOrDefault<int>(query, new { parentId });

        return startingCircuitNumber;
    }

    /// <summary>
    /// Finds the bridge above parentId, which may itself be the bridge, panel, controller or
    /// circuit, reads each circuit's bus address from the two hex characters at position 13 of its
    /// ExternalId ("1F" gives 31), and returns the first unused number from 1 to 255 that is at
    /// least minAddress.
    /// </summary>
    private int GetDefaultStartingBusAddress(Guid parentId, int minAddress = 1)
    {
        using var connection = new SqlConnection(_connectionStringProvider.DecryptedGenesisServerConnectionString);

        var query = @"
;WITH NumberSequence AS (
    SELECT TOP (255) 
        ROW_NUMBER() OVER (ORDER BY s1.object_id) AS Number
    FROM 
        sys.all_objects AS s1 
    CROSS JOIN 
        sys.all_objects AS s2
	ORDER BY Number
)
,BridgeId AS (
	SELECT TOP(1) BridgeId
	FROM dbo.vwCircuitDetails
	WHERE @parentId IN (BridgeId, PanelId, ControllerId, CircuitId)
)
,UsedBusAddresses AS (
    SELECT TOP (255) BusAddress
	FROM (
		SELECT DISTINCT CONVERT(int, CONVERT(varbinary, '0x' + SUBSTRING(ExternalId, 13, 2), 1)) as BusAddress
		FROM dbo.vwCircuitDetails deets
			JOIN BridgeId bi ON bi.BridgeId = deets.BridgeId
	) deets
	ORDER BY BusAddress
)
SELECT TOP(1) ns.Number AS FirstUnassignedCircuitNumber
FROM 
    NumberSequence ns
	LEFT JOIN UsedBusAddresses ucn ON ns.Number = ucn.BusAddress
WHERE 
    ucn.BusAddress IS NULL AND ns.Number >= @minAddress;
";

        // When every candidate is taken no row comes back, and QueryFirstOrDefault then returns 0.
        var startingBusAddress = connection.QueryFirstOrDefault<int>(query, new { parentId, minAddress });

        return startingBusAddress;
    }
}
