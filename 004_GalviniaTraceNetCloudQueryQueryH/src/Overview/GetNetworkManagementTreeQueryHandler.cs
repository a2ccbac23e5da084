/*
 * Builds the network management tree. One SQL batch flattens the site device, locations, other
 * network devices, panels and controllers into rows of a single shape, each with a ParentId.
 * Handle runs that query through Dapper and maps each row into a NetworkNodeData keyed by Id. It
 * then groups the nodes by ParentId, takes nodes without a parent as roots, and fills each other
 * node's Children from that grouping. DBNetworkNode is the row type Dapper fills, so its property
 * names must match the query's column aliases.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Microsoft.Data.SqlClient;
using Galvinia.Logging.Interface;
using Galvinia.TraceNetCloud.Core.Cqrs;
using Galvinia.TraceNetCloud.Core.Database;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;
using Galvinia.TraceNetCloud.Query.Enumerations;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Overview.Models;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Overview.Queries;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Overview.Views;
using Dapper;
using Galvinia.TraceNetCloud.Domain.ValueObjects;

namespace Galvinia.TraceNetCloud.Query.QueryHandlers.Overview
{
    public class GetNetworkManagementTreeQueryHandler : IQueryHandler<GetNetworkManagementTreeQuery, NetworkManagementTreeView>
    {        
        private readonly ILogHelper _logHelper;
        private readonly IConnectionStringProvider _connectionStringProvider;
        private const string _sql =
@"
DECLARE @siteId uniqueidentifier = (SELECT TOP 1 nd.NetworkDeviceId FROM dbo.NetworkDevice nd JOIN dbo.Device d ON d.DeviceId = nd.NetworkDeviceId AND d.EndDate IS NULL AND d.DeviceType = 'Swordfish')

;WITH SelectedDevices AS (
	SELECT nd.NetworkDeviceId AS Id, d.ExternalId, nd.[Name] AS [Name], 'Site' AS NodeType, NULL AS ParentId, 1 AS IsAvailable, NULL AS RegistrationStatus, nd.LastUpdatedDate AS LastUpdatedDate, NULL AS [Address]
	FROM dbo.NetworkDevice nd JOIN dbo.Device d ON d.DeviceId = nd.NetworkDeviceId AND d.DeviceId = @siteId AND d.EndDate IS NULL
		UNION
	SELECT LocationId, '' ExternalId, [Name], 'Location', @siteId, 1, NULL, LastUpdatedDate, NULL
    FROM dbo.[Location]
	WHERE TerminateDate IS NULL
        UNION
    SELECT nd.NetworkDeviceId, d.ExternalId, nd.[Name], d.DeviceType, nd.LocationId, nd.IsAvailable, NULL, nd.LastUpdatedDate, NULL
	FROM dbo.NetworkDevice nd JOIN dbo.Device d ON d.DeviceId = nd.NetworkDeviceId AND d.EndDate IS NULL AND d.DeviceType <> 'Swordfish'
        UNION
    SELECT PanelId, '' ExternalId, [Name], [Discriminator] AS PanelType, NetworkDeviceId, 1, NULL, CreatedDate, NULL
    FROM dbo.Panel
        UNION
    SELECT c.ControllerId, c.ExternalId, c.[Name], c.ControllerType AS DeviceType, CASE WHEN c.PanelId IS NULL THEN c.NetworkDeviceId ELSE c.PanelId END, c.IsAvailable, c.RegistrationStatus, c.LastUpdatedDate,
		CASE
			WHEN ds.CurrentValue IS NULL THEN
				CONVERT(varchar(3), CONVERT(INT, CONVERT(varbinary, '0x' + RIGHT('00000000'+SUBSTRING(c.ExternalId, 13, 2), 8), 1)))
			WHEN CONVERT(int, CONVERT(varbinary(8), '0x'+RIGHT('00000000'+SUBSTRING(ds.CurrentValue, 3, 8), 8), 1)) > 0xFFFFFF THEN
				RIGHT('00000000'+SUBSTRING(ds.CurrentValue, 3, LEN(ds.CurrentValue)), 8)
			ELSE
				RIGHT('000000'+SUBSTRING(ds.CurrentValue, 3, LEN(ds.CurrentValue)), 6)
		END
    FROM dbo.vwActiveControllers c JOIN dbo.NetworkDevice nd ON nd.NetworkDeviceId = c.NetworkDeviceId
		LEFT JOIN dbo.vwCurrentSettings ds ON ds.DeviceId = c.ControllerId AND c.ControllerType LIKE 'HTC%' AND ds.SettingType = 'HardwareId'
)
, Ngc40CanbusSlotnumberMapping AS (
	SELECT PanelId, DeviceIndex AS SlotNumber,
		CASE
			WHEN ngc40PanelSetting.CurrentValue IS NULL THEN
				''
			WHEN CONVERT(int, CONVERT(varbinary(8), '0x'+RIGHT('00000000'+UPPER(SUBSTRING(CurrentValue, 3, LEN(CurrentValue)-2)), 8), 1)) > 0xFFFFFF THEN
				RIGHT('00000000'+UPPER(SUBSTRING(CurrentValue, 3, LEN(CurrentValue)-2)), 8)
			ELSE
				RIGHT('000000'+UPPER(SUBSTRING(CurrentValue, 3, LEN(CurrentValue)-2)), 6)
		END AS CanbusAddress
	FROM dbo.Panel ngc40Panel
		JOIN dbo.DeviceSetting ngc40PanelSetting ON ngc40PanelSetting.DeviceId = ngc40Panel.PanelId
			AND ngc40Panel.Discriminator = 'NGC40Panel'
			AND ngc40PanelSetting.EndDate IS NULL
			AND ngc40PanelSetting.SettingType = 'InstalledDevice'
			AND ngc40PanelSetting.CurrentValue <> '0x0'
)
SELECT sd.*, CASE 
    WHEN nd.FirmwareVersion IS NULL OR nd.FirmwareVersion = '' THEN 
        ISNULL((SELECT CurrentValue FROM dbo.DeviceSetting WHERE SettingType = 'FirmwareVersion' AND EndDate IS NULL AND DeviceID = sd.Id), '')
    ELSE 
        nd.FirmwareVersion 
	END AS FirmwareVersion
	,CASE
		WHEN updateProgress.[Status] IN (0, 1) THEN
			ISNULL(updateProgress.VersionNumber, '')
		ELSE
			''
	END AS PendingFirmwareVersion
	,ISNULL(updateProgress.Progress, 0) AS FirmwareUpdateProgressPercentage
	,CASE
		WHEN sd.NodeType IN ('HTC', 'HTC3') AND canbusToSlotNumberMap.PanelId IS NULL THEN
			'Please assign a Canbus Address'
		ELSE
			''
	END AS AlertMessage
FROM
	SelectedDevices sd
	LEFT JOIN (
		SELECT TOP (1) nd.NetworkDeviceId, [VersionNumber], [Progress], [Status]
		FROM dbo.FirmwareUpdateProgress fup JOIN dbo.NetworkDevice nd ON nd.NetworkDeviceId = fup.DeviceId AND nd.DeviceType = 'Swordfish'
		ORDER BY Id DESC) updateProgress ON updateProgress.NetworkDeviceId = sd.Id
	LEFT JOIN dbo.NetworkDevice nd ON nd.NetworkDeviceId = sd.Id
	LEFT JOIN Ngc40CanbusSlotnumberMapping canbusToSlotNumberMap ON canbusToSlotNumberMap.PanelId = sd.ParentId AND canbusToSlotNumberMap.CanbusAddress = sd.[Address]
";

        public GetNetworkManagementTreeQueryHandler(ILogHelper logHelper, IConnectionStringProvider connectionStringProvider)
        {
            _logHelper = logHelper;
            _connectionStringProvider = connectionStringProvider;
        }

        public NetworkManagementTreeView Handle(GetNetworkManagementTreeQuery query)
        {
            List<NetworkNodeData> _networkManagementTreeViewNodes = new List<NetworkNodeData>();
            List<DBNetworkNode> dBNetworkNodes;

            using (SqlConnection conn = new SqlConnection(_connectionStringProvider.DecryptedGenesisServerConnectionString))
            {
                // Dapper's default buffered query reads every row into the list before the using
                // block ends, so the tree below is built entirely in memory after the connection
                // is disposed.
                dBNetworkNodes = conn.Query<DBNetworkNode>(_sql).ToList();
            }

            // ToDictionary throws ArgumentException if two rows share an Id; the SQL UNION removes
            // only rows that are identical in every column.
            Dictionary<Guid, NetworkNodeData> networkDictionary = dBNetworkNodes.ToDictionary(o => o.Id, o =>
            {
                // FirmwareVersion falls back to the current FirmwareVersion setting when the
                // NetworkDevice column is empty. Pending version and progress come only from the
                // newest FirmwareUpdateProgress row of a Swordfish device, and the pending version
                // is kept only while its Status is 0 or 1. AlertMessage is set for HTC and HTC3
                // nodes that have no NGC40 InstalledDevice entry on their parent panel with the
                // same address. Unknown NodeType text becomes None through a case-insensitive
                // parse, and a NULL RegistrationStatus, as on every non-controller row, becomes
                // Registered.
                NetworkNodeData networkNode = new NetworkNodeData()
                {
                    Id = o.Id,
                    ExternalId = o.ExternalId,
                    Address = o.Address,
                    Name = o.Name,
                    Type = Enum.TryParse(o.NodeType, true, out NetworkNodeType networkNodeType) ? networkNodeType : NetworkNodeType.None,
                    ParentId = o.ParentId ?? Guid.Empty,
                    FirmwareVersion = o.FirmwareVersion,
                    PendingFirmwareVersion = o.PendingFirmwareVersion,
                    FirmwareUpdateProgressPercentage = o.FirmwareUpdateProgressPercentage,
                    CommStatus = o.IsAvailable ? CommStatus.Normal : CommStatus.Fail,
                    RegistrationStatus = o.RegistrationStatus ?? DeviceRegistrationStatus.Registered,
                    LastUpdatedDate = o.LastUpdatedDate.UtcDateTime,
                    AlertMessage = o.AlertMessage
                };

                return networkNode;
            });

            // Groups every node under its ParentId; indexing the lookup with a key that has no
            // nodes returns an empty sequence rather than throwing.
            var childDictionary = networkDictionary.Values.ToLookup(o => o.ParentId);

            // Roots are the nodes whose ParentId was NULL, normally just the site row. A node
            // whose ParentId names no returned row is neither a root nor anyone's child, so it
            // drops out of the tree.
            _networkManagementTreeViewNodes.AddRange(childDictionary[Guid.Empty]);
            // Only nodes that appear as a parent key are visited, and each one's Children is
            // filled once from the shared lookup, so nodes are linked by reference rather than
            // copied.
            foreach (var networkNode in networkDictionary.Values.Where(node => childDictionary.Contains(node.Id)))
            {
                networkNode.Children.AddRange(childDictionary[networkNode.Id]);
            }

            return new NetworkManagementTreeView() { NetworkManagementTreeViewNodes = _networkManagementTreeViewNodes };
        }
    }

    /// <summary>
    /// Dapper fills this by matching the query's column names. The nullable members are the columns
    /// the union leaves NULL for some node kinds, and the mapping above replaces those NULLs with
    /// defaults.
    /// </summary>
    public class DBNetworkNode
    {
        public Guid Id { get; set; }
        public string? ExternalId { get; set; }
        public string? Address { get; set; }
        public string? Name { get; set; }
        public string? NodeType { get; set; }
        public Guid? ParentId { get; set; }
        public bool IsAvailable { get; set; }
        public string? FirmwareVersion { get; set; }
        public string? PendingFirmwareVersion { get; set; }
        public string? FirmwareUpdateProgressPercentage { get; set; }
        public DeviceRegistrationStatus? RegistrationStatus { get; set; }
        public DateTimeOffset LastUpdatedDate { get; set; }
        public string? AlertMessage { get; set; }
    }
}
