/*
 * Rebuilds five SQL Server views over device, circuit, controller, sensor and setting tables as
 * schema-bound indexed views, so their rows are stored and kept in step with the base tables. Each
 * constant holds one script: drop the view, recreate it with SCHEMABINDING, then add a unique
 * clustered index and, for all views but the sensor one, nonclustered indexes. Up sends the
 * scripts one after another through MigrationBuilder.Sql, which for SQL Server splits them into
 * batches at the GO lines.
 */
#nullable disable

using Microsoft.EntityFrameworkCore.Migrations;

namespace Galvinia.TraceNetCloud.Data.EntityFramework.Migrations
{
    /// <inheritdoc />
    public partial class IndexTheViews : Migration
    {
        /// <summary>
        /// The GO after the drop is needed because CREATE VIEW must be the first statement in its
        /// batch. Dropping the view also drops any indexes on it, so the script can run again. The
        /// unique clustered index on (DeviceId, SettingType, StartDate) fails to build if two open
        /// settings for an active device share all three values.
        /// </summary>
        private const string _sqlVwCurrentSettings = @"
DROP VIEW IF EXISTS [dbo].[vwCurrentSettings]
GO

CREATE VIEW [dbo].[vwCurrentSettings]
WITH SCHEMABINDING
AS
SELECT 
    ds.SettingId,
    ds.DeviceId,
    ds.SettingType,
    ds.SettingUnit,
    ds.CurrentValue,
    ds.RequestedValue,
    ds.StartDate,
    ds.EndDate,
    ds.CreatedBy,
    ds.CreatedDate,
    ds.LastUpdatedBy,
    ds.LastUpdatedDate,
    ds.DeviceIndex
FROM 
    dbo.DeviceSetting ds
    JOIN dbo.Device d ON d.DeviceId = ds.DeviceId AND d.EndDate IS NULL
WHERE 
    ds.EndDate IS NULL;
GO

CREATE UNIQUE CLUSTERED INDEX IDX_CurrentSettings_Clustered_DeviceId_SettingType ON dbo.vwCurrentSettings (DeviceId, SettingType, StartDate);
CREATE NONCLUSTERED INDEX IDX_CurrentSettings_NonClustered_SettingType ON dbo.vwCurrentSettings (SettingType);
";

        /// <summary>
        /// Inner joins and two-part dbo names are what SQL Server requires before a schema-bound
        /// view can be indexed. Only circuits whose Device row has a null EndDate appear here.
        /// CircuitId alone is the unique clustered key, so a second open Device row for the same id
        /// would stop the index from building.
        /// </summary>
        private const string _sqlVwActiveCircuits = @"
DROP VIEW IF EXISTS [dbo].[vwActiveCircuits]
GO

CREATE VIEW [dbo].[vwActiveCircuits]
WITH SCHEMABINDING
AS
SELECT
     circuit.[CircuitId]
    ,circuitDevice.ExternalId
    ,circuit.[CircuitName]
    ,circuit.[ControllerId]
    ,circuit.[LimiterDeviceId]
    ,circuit.[CreatedBy]
    ,circuit.[CreatedDate]
    ,circuit.[RegistrationStatus]
    ,circuit.[ProcessTagId]
    ,circuit.[IsAvailable]
    ,circuitDevice.StartDate
    ,circuit.[LastUpdatedBy]
    ,circuit.[LastUpdatedDate]
    ,circuit.[Discriminator]
    ,circuit.[CircuitNumber]
FROM
    dbo.Circuit circuit
    JOIN dbo.Device circuitDevice ON CircuitId = circuitDevice.DeviceId AND circuitDevice.EndDate IS NULL
GO

CREATE UNIQUE CLUSTERED INDEX IDX_ActiveCircuits_Clustered_CircuitId ON dbo.vwActiveCircuits (CircuitId);
CREATE NONCLUSTERED INDEX IDX_ActiveCircuits_NonClustered_ControllerId ON dbo.vwActiveCircuits (ControllerId);
";

        /// <summary>
        /// Inner joins drop any circuit that has no controller, bridge or location. The PanelId and
        /// BridgeId indexes can only be added after the unique clustered index exists, which is why
        /// they follow it.
        /// </summary>
        private const string _sqlVwCircuitDetails = @"
DROP VIEW IF EXISTS [dbo].[vwCircuitDetails]
GO

CREATE VIEW [dbo].[vwCircuitDetails]
WITH SCHEMABINDING
AS
SELECT
    circuit.CircuitId,
    circuitDevice.ExternalId,
	circuit.ProcessTagId,
    circuit.CircuitName,
    circuit.CircuitNumber,
    circuit.IsAvailable,
	circuit.CreatedDate,
	
    circuit.ControllerId,
	controller.[Name] AS ControllerName,
	controller.ControllerType,
	controller.PanelId,
    
	bridge.NetworkDeviceId AS BridgeId,
	bridge.[Name] AS BridgeName,

	[location].LocationId,
	[location].[Name] AS LocationName
FROM
    dbo.Circuit AS circuit
	JOIN dbo.Device AS circuitDevice ON circuit.CircuitId = circuitDevice.DeviceId AND circuitDevice.EndDate IS NULL
	JOIN dbo.Controller controller ON controller.ControllerId = circuit.ControllerId
	JOIN dbo.NetworkDevice bridge ON bridge.NetworkDeviceId = controller.NetworkDeviceId
	JOIN dbo.[Location] [location] ON [location].LocationId = bridge.LocationId
GO

CREATE UNIQUE CLUSTERED INDEX IDX_CircuitDetails_Clustered_CircuitId ON dbo.vwCircuitDetails (CircuitId);
CREATE NONCLUSTERED INDEX IDX_CircuitDetails_NonClustered_PanelId ON dbo.vwCircuitDetails (PanelId);
CREATE NONCLUSTERED INDEX IDX_CircuitDetails_NonClustered_BridgeId ON dbo.vwCircuitDetails (BridgeId);
";

        /// <summary>
        /// A sensor appears once for each open mapping to a device, and that device id is shown as
        /// CircuitId. The unique key (CircuitId, SensorId) means one sensor may map to two devices,
        /// but not twice to the same one.
        /// </summary>
        private const string _sqlVwActiveSensors = @"
DROP VIEW IF EXISTS [dbo].[vwActiveSensors]
GO

CREATE VIEW [dbo].[vwActiveSensors]
WITH SCHEMABINDING
AS
SELECT sensorDevice.ExternalId AS DeviceAddress, sensor.SensorId, sensor.SensorName, dsm.DeviceId AS CircuitId, sensorDevice.CreatedDate
FROM dbo.Sensor sensor
    JOIN dbo.Device sensorDevice ON sensorDevice.DeviceId = sensor.SensorId AND sensorDevice.EndDate IS NULL
	JOIN dbo.DeviceSensorMapping dsm ON sensor.SensorId = dsm.SensorId AND dsm.EndDate IS NULL
GO

CREATE UNIQUE CLUSTERED INDEX IDX_ActiveSensors_Clustered_CircuitId_SensorId ON dbo.vwActiveSensors (CircuitId, SensorId);
";

        /// <summary>
        /// Mirrors the circuit view for controllers. It keeps only controllers whose Device row is
        /// still open and is unique on ControllerId.
        /// </summary>
        private const string _sqlVwActiveControllers = @"
DROP VIEW IF EXISTS [dbo].[vwActiveControllers]
GO

CREATE VIEW [dbo].[vwActiveControllers]
WITH SCHEMABINDING
AS
SELECT
	   controller.[ControllerId]
	  ,controllerDevice.[ExternalId]
      ,controller.[Name]
      ,controller.[PanelId]
      ,controller.[NetworkDeviceId]
      ,controller.[ControllerType]
      ,controller.[ControllerSubType]
	  ,controllerDevice.StartDate
      ,controller.[CreatedBy]
      ,controller.[CreatedDate]
      ,controller.[RegistrationStatus]
      ,controller.[IsAvailable]
      ,controller.[LastUpdatedBy]
      ,controller.[LastUpdatedDate]
FROM
    dbo.Controller controller
    JOIN dbo.Device controllerDevice ON ControllerId = controllerDevice.DeviceId AND controllerDevice.EndDate IS NULL 
GO

CREATE UNIQUE CLUSTERED INDEX IDX_ActiveControllers_Clustered_ControllerId ON dbo.vwActiveControllers (ControllerId);
CREATE NONCLUSTERED INDEX IDX_ActiveControllers_NonClustered_PanelId ON dbo.vwActiveControllers (PanelId);
";

        /// <summary>
        /// Each script goes in its own Sql call. A failure, such as a duplicate index key, stops
        /// the migration at that view.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.Sql(_sqlVwCurrentSettings);
            migrationBuilder.Sql(_sqlVwActiveCircuits);
            migrationBuilder.Sql(_sqlVwCircuitDetails);
            migrationBuilder.Sql(_sqlVwActiveSensors);
            migrationBuilder.Sql(_sqlVwActiveControllers);
        }

        /// <summary>
        /// Down is empty, so rolling this migration back leaves the recreated views and their
        /// indexes in place.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            
        }
    }
}
