/*
 * Adds SQL Server nonclustered indexes and multi-column statistics on the Device, DeviceSetting,
 * LiveAlarm, Controller, Circuit, Sensor and LiveReading tables as an Entity Framework Core
 * migration, and removes them when the migration is reverted. Up and Down each pass one raw T-SQL
 * string constant to MigrationBuilder.Sql, so the text runs as written rather than as DDL derived
 * from the model. Every create and every drop sits behind an existence check on sys.indexes or
 * sys.stats. BuildTargetModel records the entity model after this migration; it does not declare
 * these raw-SQL objects, so later model diffs neither create nor drop them.
 */
using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Galvinia.TraceNetCloud.Data.EntityFramework;

#nullable disable

namespace Galvinia.TraceNetCloud.Data.EntityFramework.Migrations
{
    /// <summary>
    /// Ties this migration to EFContext, so the EF tools and Database.Migrate apply it only for
    /// that context. The string in the Migration attribute is the ID that EF sorts migrations by
    /// and stores in its history table once Up succeeds. Changing the ID makes EF see an unapplied
    /// migration and run SqlUp again, and the existence checks then skip every object that is
    /// already present.
    /// </summary>
    [DbContext(typeof(EFContext))]
    [Migration("20231107191933_CreateIndexes")]
    public class CreateIndexes : Migration
    {
        /// <summary>
        /// Batch for Up: three nonclustered indexes, then statistics. Each statement is wrapped in
        /// IF NOT EXISTS, keyed on the object name together with the owning table's object_id.
        /// Rerunning the batch, or running it where an object of that name already sits on that
        /// table, skips the statement instead of failing on a duplicate. The check looks at names
        /// only, so an existing object with the right name but other columns is left untouched. The
        /// tables must exist first: if OBJECT_ID returns NULL the check finds no row, the CREATE
        /// runs and fails, and the migration stops with an error.
        /// </summary>
        private const string SqlUp = @"
IF NOT EXISTS (SELECT * FROM sys.indexes WHERE name = N'_dta_index_Device_10_629577281__K7_K2_3' AND object_id = OBJECT_ID(N'dbo.Device'))
BEGIN
	CREATE NONCLUSTERED INDEX _dta_index_Device_10_629577281__K7_K2_3 ON dbo.Device (EndDate, DeviceId) INCLUDE (ExternalId)
END

IF NOT EXISTS (SELECT * FROM sys.indexes WHERE name = N'_dta_index_DeviceSetting_10_1029578706__K2_K8_K1_3_4_5_6_7_9_10_11_12_14' AND object_id = OBJECT_ID(N'dbo.DeviceSetting'))
BEGIN
	CREATE NONCLUSTERED INDEX _dta_index_DeviceSetting_10_1029578706__K2_K8_K1_3_4_5_6_7_9_10_11_12_14 ON dbo.DeviceSetting (DeviceId, EndDate, SettingId) INCLUDE (SettingType, SettingUnit, CurrentValue, RequestedValue, StartDate, CreatedBy, CreatedDate, LastUpdatedBy, LastUpdatedDate, DeviceIndex)
END
IF NOT EXISTS (SELECT * FROM sys.indexes WHERE name = N'_dta_index_LiveAlarm_10_1365579903__K11_2_3_4_10' AND object_id = OBJECT_ID(N'dbo.LiveAlarm'))
BEGIN
	CREATE NONCLUSTERED INDEX _dta_index_LiveAlarm_10_1365579903__K11_2_3_4_10 ON dbo.LiveAlarm (DeviceId) INCLUDE (AlarmType, AlarmState, EventDate, DeviceIndex)
END

IF NOT EXISTS (SELECT * FROM sys.stats WHERE name = N'_dta_stat_629577281_2_7' AND object_id = OBJECT_ID(N'dbo.Device'))
BEGIN
	CREATE STATISTICS _dta_stat_629577281_2_7 ON dbo.Device (DeviceId, EndDate)
END
IF NOT EXISTS (SELECT * FROM sys.stats WHERE name = N'_dta_stat_629577281_3_7' AND object_id = OBJECT_ID(N'dbo.Device'))
BEGIN
	CREATE STATISTICS _dta_stat_629577281_3_7 ON dbo.Device (ExternalId, EndDate)
END
IF NOT EXISTS (SELECT * FROM sys.stats WHERE name = N'_dta_stat_629577281_1_3_7' AND object_id = OBJECT_ID(N'dbo.Device'))
BEGIN
	CREATE STATISTICS _dta_stat_629577281_1_3_7 ON dbo.Device (Id, ExternalId, EndDate)
END
IF NOT EXISTS (SELECT * FROM sys.stats WHERE name = N'_dta_stat_629577281_2_3_5' AND object_id = OBJECT_ID(N'dbo.Device'))
BEGIN
	CREATE STATISTICS _dta_stat_629577281_2_3_5 ON dbo.Device (DeviceId, ExternalId, DeviceType)
END
IF NOT EXISTS (SELECT * FROM sys.stats WHERE name = N'_dta_stat_629577281_1_2_3' AND object_id = OBJECT_ID(N'dbo.Device'))
BEGIN
	CREATE STATISTICS _dta_stat_629577281_1_2_3 ON dbo.Device (Id, DeviceId, ExternalId)
END
IF NOT EXISTS (SELECT * FROM sys.stats WHERE name = N'_dta_stat_629577281_1_7_2' AND object_id = OBJECT_ID(N'dbo.Device'))
BEGIN
	CREATE STATISTICS _dta_stat_629577281_1_7_2 ON dbo.Device (Id, EndDate, DeviceId)
END
IF NOT EXISTS (SELECT * FROM sys.stats WHERE name = N'_dta_stat_629577281_2_1_7_3' AND object_id = OBJECT_ID(N'dbo.Device'))
BEGIN
	CREATE STATISTICS _dta_stat_629577281_2_1_7_3 ON dbo.Device (DeviceId, Id, EndDate, ExternalId)
END
IF NOT EXISTS (SELECT * FROM sys.stats WHERE name = N'_dta_stat_629577281_5_7_2_3' AND object_id = OBJECT_ID(N'dbo.Device'))
BEGIN
	CREATE STATISTICS _dta_stat_629577281_5_7_2_3 ON dbo.Device (DeviceType, EndDate, DeviceId, ExternalId)
END
IF NOT EXISTS (SELECT * FROM sys.stats WHERE name = N'_dta_stat_629577281_1_5_7_2_3' AND object_id = OBJECT_ID(N'dbo.Device'))
BEGIN
	CREATE STATISTICS _dta_stat_629577281_1_5_7_2_3 ON dbo.Device (Id, DeviceType, EndDate, DeviceId, ExternalId)
END
IF NOT EXISTS (SELECT * FROM sys.stats WHERE name = N'_dta_stat_901578250_12_1' AND object_id = OBJECT_ID(N'dbo.Controller'))
BEGIN
	CREATE STATISTICS _dta_stat_901578250_12_1 ON dbo.Controller (IsAvailable, ControllerId)
END
IF NOT EXISTS (SELECT * FROM sys.stats WHERE name = N'_dta_stat_901578250_4_1' AND object_id = OBJECT_ID(N'dbo.Controller'))
BEGIN
	CREATE STATISTICS _dta_stat_901578250_4_1 ON dbo.Controller (NetworkDeviceId, ControllerId)
END
IF NOT EXISTS (SELECT * FROM sys.stats WHERE name = N'_dta_stat_901578250_3_1_4' AND object_id = OBJECT_ID(N'dbo.Controller'))
BEGIN
	CREATE STATISTICS _dta_stat_901578250_3_1_4 ON dbo.Controller (PanelId, ControllerId, NetworkDeviceId)
END
IF NOT EXISTS (SELECT * FROM sys.stats WHERE name = N'_dta_stat_901578250_1_4_14' AND object_id = OBJECT_ID(N'dbo.Controller'))
BEGIN
	CREATE STATISTICS _dta_stat_901578250_1_4_14 ON dbo.Controller (ControllerId, NetworkDeviceId, LastUpdatedDate)
END
IF NOT EXISTS (SELECT * FROM sys.stats WHERE name = N'_dta_stat_965578478_9_3' AND object_id = OBJECT_ID(N'dbo.Circuit'))
BEGIN
	CREATE STATISTICS _dta_stat_965578478_9_3 ON dbo.Circuit (RegistrationStatus, ControllerId)
END
IF NOT EXISTS (SELECT * FROM sys.stats WHERE name = N'_dta_stat_965578478_11_1' AND object_id = OBJECT_ID(N'dbo.Circuit'))
BEGIN
	CREATE STATISTICS _dta_stat_965578478_11_1 ON dbo.Circuit (IsAvailable, CircuitId)
END
IF NOT EXISTS (SELECT * FROM sys.stats WHERE name = N'_dta_stat_965578478_3_10' AND object_id = OBJECT_ID(N'dbo.Circuit'))
BEGIN
	CREATE STATISTICS _dta_stat_965578478_3_10 ON dbo.Circuit (ControllerId, ProcessTagId)
END
IF NOT EXISTS (SELECT * FROM sys.stats WHERE name = N'_dta_stat_965578478_9_1' AND object_id = OBJECT_ID(N'dbo.Circuit'))
BEGIN
	CREATE STATISTICS _dta_stat_965578478_9_1 ON dbo.Circuit (RegistrationStatus, CircuitId)
END
IF NOT EXISTS (SELECT * FROM sys.stats WHERE name = N'_dta_stat_965578478_3_1_10' AND object_id = OBJECT_ID(N'dbo.Circuit'))
BEGIN
	CREATE STATISTICS _dta_stat_965578478_3_1_10 ON dbo.Circuit (ControllerId, CircuitId, ProcessTagId)
END
IF NOT EXISTS (SELECT * FROM sys.stats WHERE name = N'_dta_stat_965578478_3_1_9' AND object_id = OBJECT_ID(N'dbo.Circuit'))
BEGIN
	CREATE STATISTICS _dta_stat_965578478_3_1_9 ON dbo.Circuit (ControllerId, CircuitId, RegistrationStatus)
END
IF NOT EXISTS (SELECT * FROM sys.stats WHERE name = N'_dta_stat_965578478_3_1_13' AND object_id = OBJECT_ID(N'dbo.Circuit'))
BEGIN
	CREATE STATISTICS _dta_stat_965578478_3_1_13 ON dbo.Circuit (ControllerId, CircuitId, LastUpdatedDate)
END
IF NOT EXISTS (SELECT * FROM sys.stats WHERE name = N'_dta_stat_965578478_3_9_1_10' AND object_id = OBJECT_ID(N'dbo.Circuit'))
BEGIN
	CREATE STATISTICS _dta_stat_965578478_3_9_1_10 ON dbo.Circuit (ControllerId, RegistrationStatus, CircuitId, ProcessTagId)
END
IF NOT EXISTS (SELECT * FROM sys.stats WHERE name = N'_dta_stat_1029578706_1_14' AND object_id = OBJECT_ID(N'dbo.DeviceSetting'))
BEGIN
	CREATE STATISTICS _dta_stat_1029578706_1_14 ON dbo.DeviceSetting (SettingId, DeviceIndex)
END
IF NOT EXISTS (SELECT * FROM sys.stats WHERE name = N'_dta_stat_1029578706_14_8_1' AND object_id = OBJECT_ID(N'dbo.DeviceSetting'))
BEGIN
	CREATE STATISTICS _dta_stat_1029578706_14_8_1 ON dbo.DeviceSetting (DeviceIndex, EndDate, SettingId)
END
IF NOT EXISTS (SELECT * FROM sys.stats WHERE name = N'_dta_stat_1029578706_2_8_3' AND object_id = OBJECT_ID(N'dbo.DeviceSetting'))
BEGIN
	CREATE STATISTICS _dta_stat_1029578706_2_8_3 ON dbo.DeviceSetting (DeviceId, EndDate, SettingType)
END
IF NOT EXISTS (SELECT * FROM sys.stats WHERE name = N'_dta_stat_1029578706_14_2_1' AND object_id = OBJECT_ID(N'dbo.DeviceSetting'))
BEGIN
	CREATE STATISTICS _dta_stat_1029578706_14_2_1 ON dbo.DeviceSetting (DeviceIndex, DeviceId, SettingId)
END
IF NOT EXISTS (SELECT * FROM sys.stats WHERE name = N'_dta_stat_1029578706_1_3_14' AND object_id = OBJECT_ID(N'dbo.DeviceSetting'))
BEGIN
	CREATE STATISTICS _dta_stat_1029578706_1_3_14 ON dbo.DeviceSetting (SettingId, SettingType, DeviceIndex)
END
IF NOT EXISTS (SELECT * FROM sys.stats WHERE name = N'_dta_stat_1029578706_2_14_8' AND object_id = OBJECT_ID(N'dbo.DeviceSetting'))
BEGIN
	CREATE STATISTICS _dta_stat_1029578706_2_14_8 ON dbo.DeviceSetting (DeviceId, DeviceIndex, EndDate)
END
IF NOT EXISTS (SELECT * FROM sys.stats WHERE name = N'_dta_stat_1029578706_3_14_8_1' AND object_id = OBJECT_ID(N'dbo.DeviceSetting'))
BEGIN
	CREATE STATISTICS _dta_stat_1029578706_3_14_8_1 ON dbo.DeviceSetting (SettingType, DeviceIndex, EndDate, SettingId)
END
IF NOT EXISTS (SELECT * FROM sys.stats WHERE name = N'_dta_stat_1029578706_14_3_4_8' AND object_id = OBJECT_ID(N'dbo.DeviceSetting'))
BEGIN
	CREATE STATISTICS _dta_stat_1029578706_14_3_4_8 ON dbo.DeviceSetting (DeviceIndex, SettingType, SettingUnit, EndDate)
END
IF NOT EXISTS (SELECT * FROM sys.stats WHERE name = N'_dta_stat_1029578706_2_1_14_8' AND object_id = OBJECT_ID(N'dbo.DeviceSetting'))
BEGIN
	CREATE STATISTICS _dta_stat_1029578706_2_1_14_8 ON dbo.DeviceSetting (DeviceId, SettingId, DeviceIndex, EndDate)
END
IF NOT EXISTS (SELECT * FROM sys.stats WHERE name = N'_dta_stat_1029578706_8_2_1_3' AND object_id = OBJECT_ID(N'dbo.DeviceSetting'))
BEGIN
	CREATE STATISTICS _dta_stat_1029578706_8_2_1_3 ON dbo.DeviceSetting (EndDate, DeviceId, SettingId, SettingType)
END
IF NOT EXISTS (SELECT * FROM sys.stats WHERE name = N'_dta_stat_1029578706_1_8_3_14_4' AND object_id = OBJECT_ID(N'dbo.DeviceSetting'))
BEGIN
	CREATE STATISTICS _dta_stat_1029578706_1_8_3_14_4 ON dbo.DeviceSetting (SettingId, EndDate, SettingType, DeviceIndex, SettingUnit)
END
IF NOT EXISTS (SELECT * FROM sys.stats WHERE name = N'_dta_stat_1029578706_2_3_14_8_7' AND object_id = OBJECT_ID(N'dbo.DeviceSetting'))
BEGIN
	CREATE STATISTICS _dta_stat_1029578706_2_3_14_8_7 ON dbo.DeviceSetting (DeviceId, SettingType, DeviceIndex, EndDate, StartDate)
END
IF NOT EXISTS (SELECT * FROM sys.stats WHERE name = N'_dta_stat_1029578706_1_3_2_8_14_4' AND object_id = OBJECT_ID(N'dbo.DeviceSetting'))
BEGIN
	CREATE STATISTICS _dta_stat_1029578706_1_3_2_8_14_4 ON dbo.DeviceSetting (SettingId, SettingType, DeviceId, EndDate, DeviceIndex, SettingUnit)
END
IF NOT EXISTS (SELECT * FROM sys.stats WHERE name = N'_dta_stat_1029578706_2_1_3_14_8_7' AND object_id = OBJECT_ID(N'dbo.DeviceSetting'))
BEGIN
	CREATE STATISTICS _dta_stat_1029578706_2_1_3_14_8_7 ON dbo.DeviceSetting (DeviceId, SettingId, SettingType, DeviceIndex, EndDate, StartDate)
END
IF NOT EXISTS (SELECT * FROM sys.stats WHERE name = N'_dta_stat_1077578877_1_4' AND object_id = OBJECT_ID(N'dbo.Sensor'))
BEGIN
	CREATE STATISTICS _dta_stat_1077578877_1_4 ON dbo.Sensor (SensorId, SensorType)
END
IF NOT EXISTS (SELECT * FROM sys.stats WHERE name = N'_dta_stat_1365579903_3_11' AND object_id = OBJECT_ID(N'dbo.LiveAlarm'))
BEGIN
	CREATE STATISTICS _dta_stat_1365579903_3_11 ON dbo.LiveAlarm (AlarmState, DeviceId)
END
IF NOT EXISTS (SELECT * FROM sys.stats WHERE name = N'_dta_stat_1365579903_2_9_3' AND object_id = OBJECT_ID(N'dbo.LiveAlarm'))
BEGIN
	CREATE STATISTICS _dta_stat_1365579903_2_9_3 ON dbo.LiveAlarm (AlarmType, LiveAlarmId, AlarmState)
END
IF NOT EXISTS (SELECT * FROM sys.stats WHERE name = N'_dta_stat_1365579903_10_2_11' AND object_id = OBJECT_ID(N'dbo.LiveAlarm'))
BEGIN
	CREATE STATISTICS _dta_stat_1365579903_10_2_11 ON dbo.LiveAlarm (DeviceIndex, AlarmType, DeviceId)
END
IF NOT EXISTS (SELECT * FROM sys.stats WHERE name = N'_dta_stat_1365579903_9_11_10' AND object_id = OBJECT_ID(N'dbo.LiveAlarm'))
BEGIN
	CREATE STATISTICS _dta_stat_1365579903_9_11_10 ON dbo.LiveAlarm (LiveAlarmId, DeviceId, DeviceIndex)
END
IF NOT EXISTS (SELECT * FROM sys.stats WHERE name = N'_dta_stat_1365579903_11_10_2_9' AND object_id = OBJECT_ID(N'dbo.LiveAlarm'))
BEGIN
	CREATE STATISTICS _dta_stat_1365579903_11_10_2_9 ON dbo.LiveAlarm (DeviceId, DeviceIndex, AlarmType, LiveAlarmId)
END
IF NOT EXISTS (SELECT * FROM sys.stats WHERE name = N'_dta_stat_1365579903_2_3_11_9' AND object_id = OBJECT_ID(N'dbo.LiveAlarm'))
BEGIN
	CREATE STATISTICS _dta_stat_1365579903_2_3_11_9 ON dbo.LiveAlarm (AlarmType, AlarmState, DeviceId, LiveAlarmId)
END
IF NOT EXISTS (SELECT * FROM sys.stats WHERE name = N'_dta_stat_1397580017_11_12' AND object_id = OBJECT_ID(N'dbo.LiveReading'))
BEGIN
	CREATE STATISTICS _dta_stat_1397580017_11_12 ON dbo.LiveReading (DeviceIndex, DeviceId)
END
IF NOT EXISTS (SELECT * FROM sys.stats WHERE name = N'_dta_stat_1397580017_10_12_2' AND object_id = OBJECT_ID(N'dbo.LiveReading'))
BEGIN
	CREATE STATISTICS _dta_stat_1397580017_10_12_2 ON dbo.LiveReading (LiveReadingId, DeviceId, ReadingType)
END
IF NOT EXISTS (SELECT * FROM sys.stats WHERE name = N'_dta_stat_1397580017_12_11_10' AND object_id = OBJECT_ID(N'dbo.LiveReading'))
BEGIN
	CREATE STATISTICS _dta_stat_1397580017_12_11_10 ON dbo.LiveReading (DeviceId, DeviceIndex, LiveReadingId)
END
IF NOT EXISTS (SELECT * FROM sys.stats WHERE name = N'_dta_stat_1397580017_2_11_12_10' AND object_id = OBJECT_ID(N'dbo.LiveReading'))
BEGIN
	CREATE STATISTICS _dta_stat_1397580017_2_11_12_10 ON dbo.LiveReading (ReadingType, DeviceIndex, DeviceId, LiveReadingId)
END
";

        /// <summary>
        /// Batch for Down, dropping the indexes first and then the statistics. Every drop is
        /// guarded by IF EXISTS with the same name and object_id test as SqlUp, so a name absent
        /// from that table is skipped rather than raising an error, and running Down again finds
        /// nothing to drop. DROP INDEX takes the name plus ON table, while DROP STATISTICS needs
        /// the two-part table.statistic form. Dropping statistics changes only the optimizer's row
        /// estimates, never query results. The names here are plain text, so any name changed in
        /// SqlUp has to be changed here by hand.
        /// </summary>
        private const string SqlDown = @"
IF EXISTS (SELECT * FROM sys.indexes WHERE name = N'_dta_index_Device_10_629577281__K7_K2_3' AND object_id = OBJECT_ID(N'dbo.Device'))
BEGIN
	DROP INDEX _dta_index_Device_10_629577281__K7_K2_3 ON dbo.Device
END

IF EXISTS (SELECT * FROM sys.indexes WHERE name = N'_dta_index_DeviceSetting_10_1029578706__K2_K8_K1_3_4_5_6_7_9_10_11_12_14' AND object_id = OBJECT_ID(N'dbo.DeviceSetting'))
BEGIN
	DROP INDEX _dta_index_DeviceSetting_10_1029578706__K2_K8_K1_3_4_5_6_7_9_10_11_12_14 ON dbo.DeviceSetting
END
IF EXISTS (SELECT * FROM sys.indexes WHERE name = N'_dta_index_LiveAlarm_10_1365579903__K11_2_3_4_10' AND object_id = OBJECT_ID(N'dbo.LiveAlarm'))
BEGIN
	DROP INDEX _dta_index_LiveAlarm_10_1365579903__K11_2_3_4_10 ON dbo.LiveAlarm
END

IF EXISTS (SELECT * FROM sys.stats WHERE name = N'_dta_stat_629577281_2_7' AND object_id = OBJECT_ID(N'dbo.Device'))
BEGIN
	DROP STATISTICS dbo.Device._dta_stat_629577281_2_7
END
IF EXISTS (SELECT * FROM sys.stats WHERE name = N'_dta_stat_629577281_3_7' AND object_id = OBJECT_ID(N'dbo.Device'))
BEGIN
	DROP STATISTICS dbo.Device._dta_stat_629577281_3_7
END
IF EXISTS (SELECT * FROM sys.stats WHERE name = N'_dta_stat_629577281_1_3_7' AND object_id = OBJECT_ID(N'dbo.Device'))
BEGIN
	DROP STATISTICS dbo.Device._dta_stat_629577281_1_3_7
END
IF EXISTS (SELECT * FROM sys.stats WHERE name = N'_dta_stat_629577281_2_3_5' AND object_id = OBJECT_ID(N'dbo.Device'))
BEGIN
	DROP STATISTICS dbo.Device._dta_stat_629577281_2_3_5
END
IF EXISTS (SELECT * FROM sys.stats WHERE name = N'_dta_stat_629577281_1_2_3' AND object_id = OBJECT_ID(N'dbo.Device'))
BEGIN
	DROP STATISTICS dbo.Device._dta_stat_629577281_1_2_3
END
IF EXISTS (SELECT * FROM sys.stats WHERE name = N'_dta_stat_629577281_1_7_2' AND object_id = OBJECT_ID(N'dbo.Device'))
BEGIN
	DROP STATISTICS dbo.Device._dta_stat_629577281_1_7_2
END
IF EXISTS (SELECT * FROM sys.stats WHERE name = N'_dta_stat_629577281_2_1_7_3' AND object_id = OBJECT_ID(N'dbo.Device'))
BEGIN
	DROP STATISTICS dbo.Device._dta_stat_629577281_2_1_7_3
END
IF EXISTS (SELECT * FROM sys.stats WHERE name = N'_dta_stat_629577281_5_7_2_3' AND object_id = OBJECT_ID(N'dbo.Device'))
BEGIN
	DROP STATISTICS dbo.Device._dta_stat_629577281_5_7_2_3
END
IF EXISTS (SELECT * FROM sys.stats WHERE name = N'_dta_stat_629577281_1_5_7_2_3' AND object_id = OBJECT_ID(N'dbo.Device'))
BEGIN
	DROP STATISTICS dbo.Device._dta_stat_629577281_1_5_7_2_3
END
IF EXISTS (SELECT * FROM sys.stats WHERE name = N'_dta_stat_901578250_12_1' AND object_id = OBJECT_ID(N'dbo.Controller'))
BEGIN
	DROP STATISTICS dbo.Controller._dta_stat_901578250_12_1
END
IF EXISTS (SELECT * FROM sys.stats WHERE name = N'_dta_stat_901578250_4_1' AND object_id = OBJECT_ID(N'dbo.Controller'))
BEGIN
	DROP STATISTICS dbo.Controller._dta_stat_901578250_4_1
END
IF EXISTS (SELECT * FROM sys.stats WHERE name = N'_dta_stat_901578250_3_1_4' AND object_id = OBJECT_ID(N'dbo.Controller'))
BEGIN
	DROP STATISTICS dbo.Controller._dta_stat_901578250_3_1_4
END
IF EXISTS (SELECT * FROM sys.stats WHERE name = N'_dta_stat_901578250_1_4_14' AND object_id = OBJECT_ID(N'dbo.Controller'))
BEGIN
	DROP STATISTICS dbo.Controller._dta_stat_901578250_1_4_14
END
IF EXISTS (SELECT * FROM sys.stats WHERE name = N'_dta_stat_965578478_9_3' AND object_id = OBJECT_ID(N'dbo.Circuit'))
BEGIN
	DROP STATISTICS dbo.Circuit._dta_stat_965578478_9_3
END
IF EXISTS (SELECT * FROM sys.stats WHERE name = N'_dta_stat_965578478_11_1' AND object_id = OBJECT_ID(N'dbo.Circuit'))
BEGIN
	DROP STATISTICS dbo.Circuit._dta_stat_965578478_11_1
END
IF EXISTS (SELECT * FROM sys.stats WHERE name = N'_dta_stat_965578478_3_10' AND object_id = OBJECT_ID(N'dbo.Circuit'))
BEGIN
	DROP STATISTICS dbo.Circuit._dta_stat_965578478_3_10
END
IF EXISTS (SELECT * FROM sys.stats WHERE name = N'_dta_stat_965578478_9_1' AND object_id = OBJECT_ID(N'dbo.Circuit'))
BEGIN
	DROP STATISTICS dbo.Circuit._dta_stat_965578478_9_1
END
IF EXISTS (SELECT * FROM sys.stats WHERE name = N'_dta_stat_965578478_3_1_10' AND object_id = OBJECT_ID(N'dbo.Circuit'))
BEGIN
	DROP STATISTICS dbo.Circuit._dta_stat_965578478_3_1_10
END
IF EXISTS (SELECT * FROM sys.stats WHERE name = N'_dta_stat_965578478_3_1_9' AND object_id = OBJECT_ID(N'dbo.Circuit'))
BEGIN
	DROP STATISTICS dbo.Circuit._dta_stat_965578478_3_1_9
END
IF EXISTS (SELECT * FROM sys.stats WHERE name = N'_dta_stat_965578478_3_1_13' AND object_id = OBJECT_ID(N'dbo.Circuit'))
BEGIN
	DROP STATISTICS dbo.Circuit._dta_stat_965578478_3_1_13
END
IF EXISTS (SELECT * FROM sys.stats WHERE name = N'_dta_stat_965578478_3_9_1_10' AND object_id = OBJECT_ID(N'dbo.Circuit'))
BEGIN
	DROP STATISTICS dbo.Circuit._dta_stat_965578478_3_9_1_10
END
IF EXISTS (SELECT * FROM sys.stats WHERE name = N'_dta_stat_1029578706_1_14' AND object_id = OBJECT_ID(N'dbo.DeviceSetting'))
BEGIN
	DROP STATISTICS dbo.DeviceSetting._dta_stat_1029578706_1_14
END
IF EXISTS (SELECT * FROM sys.stats WHERE name = N'_dta_stat_1029578706_14_8_1' AND object_id = OBJECT_ID(N'dbo.DeviceSetting'))
BEGIN
	DROP STATISTICS dbo.DeviceSetting._dta_stat_1029578706_14_8_1
END
IF EXISTS (SELECT * FROM sys.stats WHERE name = N'_dta_stat_1029578706_2_8_3' AND object_id = OBJECT_ID(N'dbo.DeviceSetting'))
BEGIN
	DROP STATISTICS dbo.DeviceSetting._dta_stat_1029578706_2_8_3
END
IF EXISTS (SELECT * FROM sys.stats WHERE name = N'_dta_stat_1029578706_14_2_1' AND object_id = OBJECT_ID(N'dbo.DeviceSetting'))
BEGIN
	DROP STATISTICS dbo.DeviceSetting._dta_stat_1029578706_14_2_1
END
IF EXISTS (SELECT * FROM sys.stats WHERE name = N'_dta_stat_1029578706_1_3_14' AND object_id = OBJECT_ID(N'dbo.DeviceSetting'))
BEGIN
	DROP STATISTICS dbo.DeviceSetting._dta_stat_1029578706_1_3_14
END
IF EXISTS (SELECT * FROM sys.stats WHERE name = N'_dta_stat_1029578706_2_14_8' AND object_id = OBJECT_ID(N'dbo.DeviceSetting'))
BEGIN
	DROP STATISTICS dbo.DeviceSetting._dta_stat_1029578706_2_14_8
END
IF EXISTS (SELECT * FROM sys.stats WHERE name = N'_dta_stat_1029578706_3_14_8_1' AND object_id = OBJECT_ID(N'dbo.DeviceSetting'))
BEGIN
	DROP STATISTICS dbo.DeviceSetting._dta_stat_1029578706_3_14_8_1
END
IF EXISTS (SELECT * FROM sys.stats WHERE name = N'_dta_stat_1029578706_14_3_4_8' AND object_id = OBJECT_ID(N'dbo.DeviceSetting'))
BEGIN
	DROP STATISTICS dbo.DeviceSetting._dta_stat_1029578706_14_3_4_8
END
IF EXISTS (SELECT * FROM sys.stats WHERE name = N'_dta_stat_1029578706_2_1_14_8' AND object_id = OBJECT_ID(N'dbo.DeviceSetting'))
BEGIN
	DROP STATISTICS dbo.DeviceSetting._dta_stat_1029578706_2_1_14_8
END
IF EXISTS (SELECT * FROM sys.stats WHERE name = N'_dta_stat_1029578706_8_2_1_3' AND object_id = OBJECT_ID(N'dbo.DeviceSetting'))
BEGIN
	DROP STATISTICS dbo.DeviceSetting._dta_stat_1029578706_8_2_1_3
END
IF EXISTS (SELECT * FROM sys.stats WHERE name = N'_dta_stat_1029578706_1_8_3_14_4' AND object_id = OBJECT_ID(N'dbo.DeviceSetting'))
BEGIN
	DROP STATISTICS dbo.DeviceSetting._dta_stat_1029578706_1_8_3_14_4
END
IF EXISTS (SELECT * FROM sys.stats WHERE name = N'_dta_stat_1029578706_2_3_14_8_7' AND object_id = OBJECT_ID(N'dbo.DeviceSetting'))
BEGIN
	DROP STATISTICS dbo.DeviceSetting._dta_stat_1029578706_2_3_14_8_7
END
IF EXISTS (SELECT * FROM sys.stats WHERE name = N'_dta_stat_1029578706_1_3_2_8_14_4' AND object_id = OBJECT_ID(N'dbo.DeviceSetting'))
BEGIN
	DROP STATISTICS dbo.DeviceSetting._dta_stat_1029578706_1_3_2_8_14_4
END
IF EXISTS (SELECT * FROM sys.stats WHERE name = N'_dta_stat_1029578706_2_1_3_14_8_7' AND object_id = OBJECT_ID(N'dbo.DeviceSetting'))
BEGIN
	DROP STATISTICS dbo.DeviceSetting._dta_stat_1029578706_2_1_3_14_8_7
END
IF EXISTS (SELECT * FROM sys.stats WHERE name = N'_dta_stat_1077578877_6_1' AND object_id = OBJECT_ID(N'dbo.Sensor'))
BEGIN
	DROP STATISTICS dbo.Sensor._dta_stat_1077578877_6_1
END
IF EXISTS (SELECT * FROM sys.stats WHERE name = N'_dta_stat_1077578877_1_4' AND object_id = OBJECT_ID(N'dbo.Sensor'))
BEGIN
	DROP STATISTICS dbo.Sensor._dta_stat_1077578877_1_4
END
IF EXISTS (SELECT * FROM sys.stats WHERE name = N'_dta_stat_1077578877_3_1' AND object_id = OBJECT_ID(N'dbo.Sensor'))
BEGIN
	DROP STATISTICS dbo.Sensor._dta_stat_1077578877_3_1
END
IF EXISTS (SELECT * FROM sys.stats WHERE name = N'_dta_stat_1077578877_4_3_1' AND object_id = OBJECT_ID(N'dbo.Sensor'))
BEGIN
	DROP STATISTICS dbo.Sensor._dta_stat_1077578877_4_3_1
END
IF EXISTS (SELECT * FROM sys.stats WHERE name = N'_dta_stat_1365579903_3_11' AND object_id = OBJECT_ID(N'dbo.LiveAlarm'))
BEGIN
	DROP STATISTICS dbo.LiveAlarm._dta_stat_1365579903_3_11
END
IF EXISTS (SELECT * FROM sys.stats WHERE name = N'_dta_stat_1365579903_2_9_3' AND object_id = OBJECT_ID(N'dbo.LiveAlarm'))
BEGIN
	DROP STATISTICS dbo.LiveAlarm._dta_stat_1365579903_2_9_3
END
IF EXISTS (SELECT * FROM sys.stats WHERE name = N'_dta_stat_1365579903_10_2_11' AND object_id = OBJECT_ID(N'dbo.LiveAlarm'))
BEGIN
	DROP STATISTICS dbo.LiveAlarm._dta_stat_1365579903_10_2_11
END
IF EXISTS (SELECT * FROM sys.stats WHERE name = N'_dta_stat_1365579903_9_11_10' AND object_id = OBJECT_ID(N'dbo.LiveAlarm'))
BEGIN
	DROP STATISTICS dbo.LiveAlarm._dta_stat_1365579903_9_11_10
END
IF EXISTS (SELECT * FROM sys.stats WHERE name = N'_dta_stat_1365579903_11_10_2_9' AND object_id = OBJECT_ID(N'dbo.LiveAlarm'))
BEGIN
	DROP STATISTICS dbo.LiveAlarm._dta_stat_1365579903_11_10_2_9
END
IF EXISTS (SELECT * FROM sys.stats WHERE name = N'_dta_stat_1365579903_2_3_11_9' AND object_id = OBJECT_ID(N'dbo.LiveAlarm'))
BEGIN
	DROP STATISTICS dbo.LiveAlarm._dta_stat_1365579903_2_3_11_9
END
IF EXISTS (SELECT * FROM sys.stats WHERE name = N'_dta_stat_1397580017_11_12' AND object_id = OBJECT_ID(N'dbo.LiveReading'))
BEGIN
	DROP STATISTICS dbo.LiveReading._dta_stat_1397580017_11_12
END
IF EXISTS (SELECT * FROM sys.stats WHERE name = N'_dta_stat_1397580017_10_12_2' AND object_id = OBJECT_ID(N'dbo.LiveReading'))
BEGIN
	DROP STATISTICS dbo.LiveReading._dta_stat_1397580017_10_12_2
END
IF EXISTS (SELECT * FROM sys.stats WHERE name = N'_dta_stat_1397580017_12_11_10' AND object_id = OBJECT_ID(N'dbo.LiveReading'))
BEGIN
	DROP STATISTICS dbo.LiveReading._dta_stat_1397580017_12_11_10
END
IF EXISTS (SELECT * FROM sys.stats WHERE name = N'_dta_stat_1397580017_2_11_12_10' AND object_id = OBJECT_ID(N'dbo.LiveReading'))
BEGIN
	DROP STATISTICS dbo.LiveReading._dta_stat_1397580017_2_11_12_10
END
GO
";

        /// <summary>
        /// Runs when this migration is applied. An index in SqlUp can be used for a seek only on a
        /// leading part of its key list. The Device index on (EndDate, DeviceId) helps a filter on
        /// EndDate, or on EndDate and DeviceId, but not a filter on DeviceId alone. INCLUDE columns
        /// are kept only in the leaf rows. A query that needs nothing beyond the key and included
        /// columns, such as ExternalId for the Device index, is answered from the index without a
        /// lookup into the base table.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // With suppressTransaction false, the batch stays inside the transaction EF opens for
            // the migration. A failing CREATE then rolls back the objects the batch already made,
            // and EF does not record the migration as applied. Locks taken by the index builds are
            // held on each table until that transaction commits. The statistics objects hold no
            // rows. Each gives the optimizer density figures for its column combination and a
            // histogram on its first column only, so the same columns listed in another order, as
            // in the many DeviceSetting sets, yield a different histogram.
            migrationBuilder
                .Sql(SqlUp, suppressTransaction: false);
        }

        /// <summary>
        /// Runs when the database is migrated back past this migration; EF removes this migration's
        /// history row together with the batch. Drops are addressed by exact name, so statistics
        /// that SQL Server creates on its own and the indexes declared in the model below are not
        /// affected.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Shares the migration transaction as Up does. If one drop fails, every earlier drop
            // in the batch is rolled back and the migration stays recorded as applied.
            migrationBuilder
                .Sql(SqlDown, suppressTransaction: false);
        }

        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
#pragma warning disable 612, 618
            // Model-wide settings: the EF version the model was produced with, SQL Server's
            // 128-character limit on identifiers, and identity columns as the default way to
            // generate integer keys. Each bigint key below also repeats the IdentityColumn
            // annotation at property level.
            modelBuilder
                .HasAnnotation("ProductVersion", "3.1.4")
                .HasAnnotation("Relational:MaxIdentifierLength", 128)
                .HasAnnotation("SqlServer:ValueGenerationStrategy", Microsoft.EntityFrameworkCore.Metadata.SqlServerValueGenerationStrategy.IdentityColumn);

            // Alarm rows carry ExternalId as a string and have no DeviceId Guid or foreign key,
            // unlike LiveAlarm. None of the three indexes is unique, so several alarms may share a
            // state, a type or an ExternalId.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.AlarmEF", b =>
                {
                    // An identity bigint key. SQL Server assigns the value on insert, and EF
                    // leaves it unset when adding and reads the generated value back after saving.
                    // Every bigint key in this model is set up the same way.
                    b.Property<long>("AlarmId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bigint")
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", Microsoft.EntityFrameworkCore.Metadata.SqlServerValueGenerationStrategy.IdentityColumn);

                    // Strings without IsRequired map to nullable columns. SQL Server rejects a
                    // value longer than the declared 48 characters on save rather than shortening
                    // it.
                    b.Property<string>("AlarmState")
                        .HasColumnType("nvarchar(48)");

                    b.Property<string>("AlarmType")
                        .HasColumnType("nvarchar(48)");

                    b.Property<string>("CreatedBy")
                        .HasColumnType("nvarchar(16)");

                    // DateTimeOffset maps to datetimeoffset, which stores the UTC offset along
                    // with the time. As a non-nullable struct, CreatedDate becomes a NOT NULL
                    // column.
                    b.Property<DateTimeOffset>("CreatedDate")
                        .HasColumnType("datetimeoffset");

                    // byte maps to tinyint, so DeviceIndex ranges from 0 to 255. As a non-nullable
                    // value type it is a required column.
                    b.Property<byte>("DeviceIndex")
                        .HasColumnType("tinyint");

                    b.Property<DateTimeOffset>("EventDate")
                        .HasColumnType("datetimeoffset");

                    b.Property<string>("ExternalId")
                        .HasColumnType("nvarchar(16)");

                    b.HasKey("AlarmId");

                    // HasName fixes the index name in the database. Indexes without it, such as
                    // those on LimiterDeviceId and ProcessTagId in Circuit, get EF's conventional
                    // IX_Table_Column names.
                    b.HasIndex("AlarmState")
                        .HasName("IX_Alarm_AlarmState");

                    b.HasIndex("AlarmType")
                        .HasName("IX_Alarm_AlarmType");

                    b.HasIndex("ExternalId")
                        .HasName("IX_Alarm_ExternalId");

                    b.ToTable("Alarm");
                });

            // Circuit is mapped as the root of a table-per-hierarchy type. All types in the
            // hierarchy share the Circuit table, and the required Discriminator column records
            // which type each row is. Only the value Circuit is declared for it in this model.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.CircuitEF", b =>
                {
                    // A Guid key with ValueGeneratedOnAdd and no identity annotation. EF produces
                    // the value itself when the entity is added, so the key is known before the
                    // row is inserted.
                    b.Property<Guid>("CircuitId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uniqueidentifier");

                    b.Property<string>("CircuitName")
                        .HasColumnType("nvarchar(1028)");

                    // int is non-nullable, so CircuitNumber is required. No index or constraint in
                    // this model keeps it unique, within a controller or otherwise.
                    b.Property<int>("CircuitNumber")
                        .HasColumnType("int");

                    // Non-nullable Guid, so every circuit must reference a controller. The
                    // relationship that uses it is configured near the end of this method with
                    // Restrict on delete.
                    b.Property<Guid>("ControllerId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<string>("CreatedBy")
                        .HasColumnType("nvarchar(16)");

                    b.Property<DateTimeOffset>("CreatedDate")
                        .HasColumnType("datetimeoffset");

                    // Required nvarchar(max). EF writes the type name into this column on insert
                    // and uses it to choose the CLR type when it reads rows back.
                    b.Property<string>("Discriminator")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)");

                    // bool maps to a NOT NULL bit column, which holds false unless it is set.
                    b.Property<bool>("IsAvailable")
                        .HasColumnType("bit");

                    b.Property<string>("LastUpdatedBy")
                        .HasColumnType("nvarchar(max)");

                    // Nullable, unlike CreatedDate, so a row can exist with no last-update time.
                    b.Property<DateTimeOffset?>("LastUpdatedDate")
                        .HasColumnType("datetimeoffset");

                    // Guid? makes this an optional foreign key to a second Controller row,
                    // distinct from ControllerId. NULL means there is no such link.
                    b.Property<Guid?>("LimiterDeviceId")
                        .HasColumnType("uniqueidentifier");

                    // Optional link to a ProcessTag row; NULL leaves the circuit without one.
                    b.Property<Guid?>("ProcessTagId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<string>("RegistrationStatus")
                        .HasColumnType("nvarchar(16)");

                    b.HasKey("CircuitId");

                    b.HasIndex("CircuitName")
                        .HasName("IX_Circuit_Name");

                    // This index backs the required ControllerId foreign key. SqlUp adds
                    // statistics that pair ControllerId with CircuitId, ProcessTagId and
                    // RegistrationStatus in several orders, but no further index on this table.
                    b.HasIndex("ControllerId")
                        .HasName("IX_Circuit_ControllerId");

                    // Without HasName, this index takes EF's conventional name,
                    // IX_Circuit_LimiterDeviceId.
                    b.HasIndex("LimiterDeviceId");

                    b.HasIndex("ProcessTagId");

                    b.ToTable("Circuit");

                    b.HasDiscriminator<string>("Discriminator").HasValue("Circuit");
                });

            // A controller hangs off a required NetworkDevice and an optional Panel. Circuits
            // point back at controllers through ControllerId and LimiterDeviceId.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.ControllerEF", b =>
                {
                    b.Property<Guid>("ControllerId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uniqueidentifier");

                    b.Property<string>("ControllerSubType")
                        .HasColumnType("nvarchar(32)");

                    // ControllerType is required, NOT NULL and up to 32 characters, while
                    // ControllerSubType above may be NULL.
                    b.Property<string>("ControllerType")
                        .IsRequired()
                        .HasColumnType("nvarchar(32)");

                    b.Property<string>("CreatedBy")
                        .HasColumnType("nvarchar(16)");

                    b.Property<DateTimeOffset>("CreatedDate")
                        .HasColumnType("datetimeoffset");

                    b.Property<bool>("IsAvailable")
                        .HasColumnType("bit");

                    b.Property<string>("LastUpdatedBy")
                        .HasColumnType("nvarchar(max)");

                    b.Property<DateTimeOffset?>("LastUpdatedDate")
                        .HasColumnType("datetimeoffset");

                    b.Property<string>("Name")
                        .HasColumnType("nvarchar(1028)");

                    // Non-nullable Guid: every controller needs a NetworkDevice, which the
                    // required relationship configured below enforces.
                    b.Property<Guid>("NetworkDeviceId")
                        .HasColumnType("uniqueidentifier");

                    // Guid?, so a controller may exist outside any panel.
                    b.Property<Guid?>("PanelId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<string>("RegistrationStatus")
                        .HasColumnType("nvarchar(16)");

                    b.HasKey("ControllerId");

                    b.HasIndex("Name")
                        .HasName("IX_Controller_Name");

                    b.HasIndex("NetworkDeviceId")
                        .HasName("IX_Controller_NetworkDeviceId");

                    b.HasIndex("PanelId")
                        .HasName("IX_Controller_PanelId");

                    b.ToTable("Controller");
                });

            // DTM holds nothing but its Guid key. Sensor rows refer to it through the optional
            // DtmId.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.DTMEF", b =>
                {
                    b.Property<Guid>("DtmId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uniqueidentifier");

                    b.HasKey("DtmId");

                    b.ToTable("DTM");
                });

            // Device uses an identity Id as its key, and DeviceId is a separate Guid under a
            // non-unique index. Several rows can therefore share one DeviceId, each with its own
            // StartDate and an optional EndDate. SqlUp adds a further index on (EndDate, DeviceId)
            // that includes ExternalId.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.DeviceEF", b =>
                {
                    b.Property<long>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bigint")
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", Microsoft.EntityFrameworkCore.Metadata.SqlServerValueGenerationStrategy.IdentityColumn);

                    b.Property<string>("CreatedBy")
                        .HasColumnType("nvarchar(16)");

                    b.Property<DateTimeOffset>("CreatedDate")
                        .HasColumnType("datetimeoffset");

                    // Required Guid but not unique, so several Device rows may share it. The SqlUp
                    // statistics pair it with Id, ExternalId, EndDate and DeviceType in various
                    // orders.
                    b.Property<Guid>("DeviceId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<string>("DeviceType")
                        .HasColumnType("nvarchar(32)");

                    // Nullable, so a row with EndDate NULL has no end recorded. The SqlUp index
                    // puts EndDate first in its key, so filters on EndDate can seek on it.
                    b.Property<DateTimeOffset?>("EndDate")
                        .HasColumnType("datetimeoffset");

                    // Required and at most 16 characters, indexed without uniqueness as
                    // IX_Device_ExternalId.
                    b.Property<string>("ExternalId")
                        .IsRequired()
                        .HasColumnType("nvarchar(16)");

                    // Required and at most 8 characters; it has no index.
                    b.Property<string>("SerialNumber")
                        .IsRequired()
                        .HasColumnType("nvarchar(8)");

                    // Required, so every Device row has a start even when its EndDate is NULL.
                    b.Property<DateTimeOffset>("StartDate")
                        .HasColumnType("datetimeoffset");

                    b.HasKey("Id");

                    b.HasIndex("DeviceId")
                        .HasName("IX_Device_DeviceId");

                    b.HasIndex("ExternalId")
                        .HasName("IX_Device_ExternalId");

                    b.ToTable("Device");
                });

            // DeviceSetting rows are keyed by an identity SettingId and name a device by DeviceId
            // and DeviceIndex, with no foreign key declared. The model indexes DeviceId, EndDate
            // and StartDate separately. SqlUp adds a composite index on (DeviceId, EndDate,
            // SettingId) that includes the table's other ten columns, so a seek on DeviceId, or on
            // DeviceId and EndDate, returns whole rows from that index alone.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.DeviceSettingEF", b =>
                {
                    b.Property<long>("SettingId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bigint")
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", Microsoft.EntityFrameworkCore.Metadata.SqlServerValueGenerationStrategy.IdentityColumn);

                    b.Property<string>("CreatedBy")
                        .HasColumnType("nvarchar(16)");

                    b.Property<DateTimeOffset>("CreatedDate")
                        .HasColumnType("datetimeoffset");

                    // CurrentValue and RequestedValue are both nullable free text of up to 1028
                    // characters.
                    b.Property<string>("CurrentValue")
                        .HasColumnType("nvarchar(1028)");

                    b.Property<Guid>("DeviceId")
                        .HasColumnType("uniqueidentifier");

                    // tinyint, from 0 to 255. It appears in most of the DeviceSetting statistics
                    // in SqlUp.
                    b.Property<byte>("DeviceIndex")
                        .HasColumnType("tinyint");

                    // Nullable. It is indexed on its own as IX_DeviceSetting_EndDate and is also
                    // the second key column of the SqlUp composite index.
                    b.Property<DateTimeOffset?>("EndDate")
                        .HasColumnType("datetimeoffset");

                    b.Property<string>("LastUpdatedBy")
                        .HasColumnType("nvarchar(16)");

                    b.Property<DateTimeOffset?>("LastUpdatedDate")
                        .HasColumnType("datetimeoffset");

                    b.Property<string>("RequestedValue")
                        .HasColumnType("nvarchar(1028)");

                    b.Property<string>("SettingType")
                        .HasColumnType("nvarchar(48)");

                    b.Property<string>("SettingUnit")
                        .HasColumnType("nvarchar(32)");

                    // Required, and indexed on its own as IX_DeviceSetting_StartDate.
                    b.Property<DateTimeOffset>("StartDate")
                        .HasColumnType("datetimeoffset");

                    b.HasKey("SettingId");

                    b.HasIndex("DeviceId")
                        .HasName("IX_DeviceSetting_DeviceId");

                    b.HasIndex("EndDate")
                        .HasName("IX_DeviceSetting_EndDate");

                    b.HasIndex("StartDate")
                        .HasName("IX_DeviceSetting_StartDate");

                    b.ToTable("DeviceSetting");
                });

            // FirmwareInfo pairs an identity Id key with a separate FirmwareInfoId Guid under a
            // non-unique index. The model declares no relationship to FirmwareUpdateProgress, so
            // no foreign key links their FirmwareInfoId columns.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.FirmwareInfoEF", b =>
                {
                    b.Property<long>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bigint")
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", Microsoft.EntityFrameworkCore.Metadata.SqlServerValueGenerationStrategy.IdentityColumn);

                    b.Property<string>("CreatedBy")
                        .HasColumnType("nvarchar(16)");

                    b.Property<DateTimeOffset>("CreatedDate")
                        .HasColumnType("datetimeoffset");

                    b.Property<string>("FileName")
                        .HasColumnType("nvarchar(256)");

                    b.Property<Guid>("FirmwareInfoId")
                        .HasColumnType("uniqueidentifier");

                    // If the digests are stored as hexadecimal text, 48 characters holds an MD5
                    // digest (32 characters) or a SHA-1 digest (40 characters).
                    b.Property<string>("MD5Hash")
                        .HasColumnType("nvarchar(48)");

                    b.Property<string>("SHA1Hash")
                        .HasColumnType("nvarchar(48)");

                    b.Property<string>("Version")
                        .HasColumnType("nvarchar(80)");

                    b.HasKey("Id");

                    b.HasIndex("FileName")
                        .HasName("IX_FirmwareInfo_FileName");

                    b.HasIndex("FirmwareInfoId")
                        .HasName("IX_FirmwareInfo_FirmwareInfoId");

                    b.ToTable("FirmwareInfo");
                });

            // Progress rows name a device and a firmware record by Guid only, with no declared
            // relationships. UpdateStartedDate is required, while UpdateCompletedDate stays
            // nullable.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.FirmwareUpdateProgressEF", b =>
                {
                    b.Property<long>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bigint")
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", Microsoft.EntityFrameworkCore.Metadata.SqlServerValueGenerationStrategy.IdentityColumn);

                    b.Property<string>("CreatedBy")
                        .HasColumnType("nvarchar(16)");

                    b.Property<DateTimeOffset>("CreatedDate")
                        .HasColumnType("datetimeoffset");

                    // Required Guid, indexed as IX_FirmwareUpdateProgress_DeviceId, with no
                    // foreign key in the model.
                    b.Property<Guid>("DeviceId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<Guid>("FirmwareInfoId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<string>("LastUpdatedBy")
                        .HasColumnType("nvarchar(16)");

                    b.Property<DateTimeOffset?>("LastUpdatedDate")
                        .HasColumnType("datetimeoffset");

                    // short maps to smallint, from -32768 to 32767. Nothing in the model narrows
                    // that range further.
                    b.Property<short>("Progress")
                        .HasColumnType("smallint");

                    // A plain required int column; the model declares no meaning for its values.
                    b.Property<int>("Status")
                        .HasColumnType("int");

                    b.Property<DateTimeOffset?>("UpdateCompletedDate")
                        .HasColumnType("datetimeoffset");

                    b.Property<DateTimeOffset>("UpdateStartedDate")
                        .HasColumnType("datetimeoffset");

                    // Nullable and up to 80 characters, indexed as
                    // IX_FirmwareUpdateProgress_VersionNumber.
                    b.Property<string>("VersionNumber")
                        .HasColumnType("nvarchar(80)");

                    b.HasKey("Id");

                    b.HasIndex("DeviceId")
                        .HasName("IX_FirmwareUpdateProgress_DeviceId");

                    b.HasIndex("FirmwareInfoId")
                        .HasName("IX_FirmwareUpdateProgress_FirmwareInfoId");

                    b.HasIndex("VersionNumber")
                        .HasName("IX_FirmwareUpdateProgress_VersionNumber");

                    b.ToTable("FirmwareUpdateProgress");
                });

            // Iso rows name a device by DeviceId under an index but without a declared foreign
            // key. Each of the three text columns allows up to 1028 characters.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.IsoEF", b =>
                {
                    b.Property<long>("IsoId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bigint")
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", Microsoft.EntityFrameworkCore.Metadata.SqlServerValueGenerationStrategy.IdentityColumn);

                    b.Property<string>("CreatedBy")
                        .HasColumnType("nvarchar(16)");

                    b.Property<DateTimeOffset>("CreatedDate")
                        .HasColumnType("datetimeoffset");

                    b.Property<Guid>("DeviceId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<string>("IsoFilePath")
                        .HasColumnType("nvarchar(1028)");

                    b.Property<string>("IsoName")
                        .HasColumnType("nvarchar(1028)");

                    b.Property<string>("IsoThumbnailPath")
                        .HasColumnType("nvarchar(1028)");

                    b.HasKey("IsoId");

                    b.HasIndex("DeviceId")
                        .HasName("IX_Iso_DeviceId");

                    b.ToTable("Iso");
                });

            // LiveAlarm declares no index in the model. Its DeviceId index and all of its
            // statistics come from SqlUp alone, so EF's model diffing never sees them.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.LiveAlarmEF", b =>
                {
                    b.Property<long>("LiveAlarmId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bigint")
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", Microsoft.EntityFrameworkCore.Metadata.SqlServerValueGenerationStrategy.IdentityColumn);

                    b.Property<string>("AlarmState")
                        .HasColumnType("nvarchar(48)");

                    b.Property<string>("AlarmType")
                        .HasColumnType("nvarchar(48)");

                    b.Property<string>("CreatedBy")
                        .HasColumnType("nvarchar(16)");

                    b.Property<DateTimeOffset>("CreatedDate")
                        .HasColumnType("datetimeoffset");

                    // Required Guid. The SqlUp index keys on it alone, so it serves lookups by
                    // DeviceId for any DeviceIndex and returns AlarmType, AlarmState, EventDate
                    // and DeviceIndex without reading the base rows.
                    b.Property<Guid>("DeviceId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<byte>("DeviceIndex")
                        .HasColumnType("tinyint");

                    b.Property<DateTimeOffset>("EventDate")
                        .HasColumnType("datetimeoffset");

                    b.Property<string>("LastUpdatedBy")
                        .HasColumnType("nvarchar(16)");

                    b.Property<DateTimeOffset?>("LastUpdatedDate")
                        .HasColumnType("datetimeoffset");

                    b.HasKey("LiveAlarmId");

                    b.ToTable("LiveAlarm");
                });

            // LiveReading declares no index in the model, and SqlUp adds statistics on this table
            // but no index.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.LiveReadingEF", b =>
                {
                    b.Property<long>("LiveReadingId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bigint")
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", Microsoft.EntityFrameworkCore.Metadata.SqlServerValueGenerationStrategy.IdentityColumn);

                    b.Property<string>("CreatedBy")
                        .HasColumnType("nvarchar(16)");

                    b.Property<DateTimeOffset>("CreatedDate")
                        .HasColumnType("datetimeoffset");

                    // Required Guid. SqlUp statistics combine it with DeviceIndex, LiveReadingId
                    // and ReadingType.
                    b.Property<Guid>("DeviceId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<byte>("DeviceIndex")
                        .HasColumnType("tinyint");

                    b.Property<string>("LastUpdatedBy")
                        .HasColumnType("nvarchar(16)");

                    b.Property<DateTimeOffset?>("LastUpdatedDate")
                        .HasColumnType("datetimeoffset");

                    // Required, and no index on it exists in the model or in SqlUp.
                    b.Property<DateTimeOffset>("OccurredAt")
                        .HasColumnType("datetimeoffset");

                    b.Property<string>("ReadingType")
                        .HasColumnType("nvarchar(48)");

                    b.Property<string>("Unit")
                        .HasColumnType("nvarchar(32)");

                    // double maps to float, SQL Server's 8-byte floating point type.
                    b.Property<double>("Value")
                        .HasColumnType("float");

                    b.HasKey("LiveReadingId");

                    b.ToTable("LiveReading");
                });

            // Location has a unique index on Name, so SQL Server refuses an insert or rename that
            // reuses an existing name with a duplicate-key error. Because Name is required, NULLs
            // never compete for that uniqueness.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.LocationEF", b =>
                {
                    b.Property<Guid>("LocationId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uniqueidentifier");

                    b.Property<string>("CreatedBy")
                        .HasColumnType("nvarchar(16)");

                    b.Property<DateTimeOffset>("CreatedDate")
                        .HasColumnType("datetimeoffset");

                    b.Property<string>("LastUpdatedBy")
                        .HasColumnType("nvarchar(16)");

                    b.Property<DateTimeOffset?>("LastUpdatedDate")
                        .HasColumnType("datetimeoffset");

                    // Required; the unique index below applies to it.
                    b.Property<string>("Name")
                        .IsRequired()
                        .HasColumnType("nvarchar(1028)");

                    // Nullable. The unique index on Name counts rows whatever their TerminateDate,
                    // so a name stays taken after a TerminateDate is set.
                    b.Property<DateTimeOffset?>("TerminateDate")
                        .HasColumnType("datetimeoffset");

                    b.HasKey("LocationId");

                    // Without HasName, the index gets EF's conventional name, IX_Location_Name.
                    b.HasIndex("Name")
                        .IsUnique();

                    b.ToTable("Location");
                });

            // Message stores its body in Data as nvarchar(max). SentAt and ReceivedAt are
            // required, and the model declares no indexes on this table.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.MessageEF", b =>
                {
                    b.Property<long>("MessageId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bigint")
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", Microsoft.EntityFrameworkCore.Metadata.SqlServerValueGenerationStrategy.IdentityColumn);

                    b.Property<string>("BonefishSerialNumber")
                        .HasColumnType("nvarchar(8)");

                    b.Property<string>("CreatedBy")
                        .HasColumnType("nvarchar(16)");

                    b.Property<DateTimeOffset>("CreatedDate")
                        .HasColumnType("datetimeoffset");

                    b.Property<string>("Data")
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("ExternalId")
                        .HasColumnType("nvarchar(16)");

                    b.Property<DateTimeOffset>("ReceivedAt")
                        .HasColumnType("datetimeoffset");

                    b.Property<string>("ReceivedBy")
                        .HasColumnType("nvarchar(32)");

                    b.Property<DateTimeOffset>("SentAt")
                        .HasColumnType("datetimeoffset");

                    b.Property<string>("SentBy")
                        .HasColumnType("nvarchar(32)");

                    b.Property<string>("SentTo")
                        .HasColumnType("nvarchar(16)");

                    b.Property<string>("Subject")
                        .HasColumnType("nvarchar(256)");

                    b.HasKey("MessageId");

                    b.ToTable("Message");
                });

            // NetworkDevice sits under an optional Location. Controllers and Panels both reference
            // it through NetworkDeviceId.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.NetworkDeviceEF", b =>
                {
                    b.Property<Guid>("NetworkDeviceId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uniqueidentifier");

                    b.Property<string>("CreatedBy")
                        .HasColumnType("nvarchar(16)");

                    b.Property<DateTimeOffset>("CreatedDate")
                        .HasColumnType("datetimeoffset");

                    // Required and up to 32 characters.
                    b.Property<string>("DeviceType")
                        .IsRequired()
                        .HasColumnType("nvarchar(32)");

                    b.Property<DateTimeOffset?>("FirmwareDate")
                        .HasColumnType("datetimeoffset");

                    b.Property<string>("FirmwareVersion")
                        .HasColumnType("nvarchar(1028)");

                    // A NOT NULL bit column, false unless set.
                    b.Property<bool>("IsAvailable")
                        .HasColumnType("bit");

                    b.Property<string>("LastUpdatedBy")
                        .HasColumnType("nvarchar(16)");

                    b.Property<DateTimeOffset?>("LastUpdatedDate")
                        .HasColumnType("datetimeoffset");

                    b.Property<Guid?>("LocationId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<string>("Name")
                        .HasColumnType("nvarchar(1028)");

                    b.HasKey("NetworkDeviceId");

                    b.HasIndex("LocationId");

                    b.ToTable("NetworkDevice");
                });

            // Note text is nvarchar(max). Each note names a device by DeviceId, indexed as
            // IX_Notes_DeviceId, without a declared foreign key.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.NotesEF", b =>
                {
                    b.Property<long>("NoteId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bigint")
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", Microsoft.EntityFrameworkCore.Metadata.SqlServerValueGenerationStrategy.IdentityColumn);

                    b.Property<string>("CreatedBy")
                        .HasColumnType("nvarchar(16)");

                    b.Property<DateTimeOffset>("CreatedDate")
                        .HasColumnType("datetimeoffset");

                    b.Property<Guid>("DeviceId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<string>("LastUpdatedBy")
                        .HasColumnType("nvarchar(16)");

                    b.Property<DateTimeOffset?>("LastUpdatedDate")
                        .HasColumnType("datetimeoffset");

                    b.Property<string>("NoteText")
                        .HasColumnType("nvarchar(max)");

                    b.HasKey("NoteId");

                    b.HasIndex("DeviceId")
                        .HasName("IX_Notes_DeviceId");

                    b.ToTable("Notes");
                });

            // Panel is the root of a table-per-hierarchy mapping. The six panel subtypes declared
            // at the end share this table, and the required Discriminator column tells them apart.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.PanelEF", b =>
                {
                    b.Property<Guid>("PanelId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uniqueidentifier");

                    b.Property<string>("CreatedBy")
                        .HasColumnType("nvarchar(16)");

                    b.Property<DateTimeOffset>("CreatedDate")
                        .HasColumnType("datetimeoffset");

                    b.Property<string>("Discriminator")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("Name")
                        .HasColumnType("nvarchar(1028)");

                    // Guid?, so a panel may exist without a NetworkDevice; the relationship is
                    // configured further down.
                    b.Property<Guid?>("NetworkDeviceId")
                        .HasColumnType("uniqueidentifier");

                    b.HasKey("PanelId");

                    b.HasIndex("NetworkDeviceId");

                    b.ToTable("Panel");

                    // Rows of the base PanelEF type store Panel in Discriminator, and the subtypes
                    // register their own values below.
                    b.HasDiscriminator<string>("Discriminator").HasValue("Panel");
                });

            // Like Location, ProcessTag has a required Name under a unique index, so each name can
            // be held by one row at a time.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.ProcessTagEF", b =>
                {
                    b.Property<Guid>("ProcessTagId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uniqueidentifier");

                    b.Property<string>("CreatedBy")
                        .HasColumnType("nvarchar(16)");

                    b.Property<DateTimeOffset>("CreatedDate")
                        .HasColumnType("datetimeoffset");

                    b.Property<string>("LastUpdatedBy")
                        .HasColumnType("nvarchar(16)");

                    b.Property<DateTimeOffset?>("LastUpdatedDate")
                        .HasColumnType("datetimeoffset");

                    // Required; the unique index below applies to it.
                    b.Property<string>("Name")
                        .IsRequired()
                        .HasColumnType("nvarchar(1028)");

                    b.Property<DateTimeOffset?>("TerminateDate")
                        .HasColumnType("datetimeoffset");

                    b.HasKey("ProcessTagId");

                    b.HasIndex("Name")
                        .IsUnique();

                    b.ToTable("ProcessTag");
                });

            // Reading has columns of the same names as ReadingHistory but stores ExternalId,
            // ReadingType and Unit as strings, where ReadingHistory uses bigint and tinyint. The
            // model declares no indexes on Reading.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.ReadingEF", b =>
                {
                    b.Property<long>("ReadingId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bigint")
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", Microsoft.EntityFrameworkCore.Metadata.SqlServerValueGenerationStrategy.IdentityColumn);

                    b.Property<string>("CreatedBy")
                        .HasColumnType("nvarchar(16)");

                    b.Property<DateTimeOffset>("CreatedDate")
                        .HasColumnType("datetimeoffset");

                    b.Property<byte>("DeviceIndex")
                        .HasColumnType("tinyint");

                    b.Property<string>("ExternalId")
                        .HasColumnType("nvarchar(16)");

                    b.Property<DateTimeOffset>("OccurredAt")
                        .HasColumnType("datetimeoffset");

                    b.Property<string>("ReadingType")
                        .HasColumnType("nvarchar(48)");

                    b.Property<string>("Unit")
                        .HasColumnType("nvarchar(32)");

                    b.Property<double>("Value")
                        .HasColumnType("float");

                    b.HasKey("ReadingId");

                    b.ToTable("Reading");
                });

            // ReadingHistory keeps its columns compact: ExternalId is a bigint, ReadingType and
            // Unit are tinyint (0 to 255 each), and there are no CreatedBy or CreatedDate columns.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.ReadingHistoryEF", b =>
                {
                    b.Property<long>("ReadingId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bigint")
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", Microsoft.EntityFrameworkCore.Metadata.SqlServerValueGenerationStrategy.IdentityColumn);

                    b.Property<byte>("DeviceIndex")
                        .HasColumnType("tinyint");

                    // bigint here, where Reading and Alarm keep ExternalId as nvarchar(16) text.
                    b.Property<long>("ExternalId")
                        .HasColumnType("bigint");

                    b.Property<DateTimeOffset>("OccurredAt")
                        .HasColumnType("datetimeoffset");

                    b.Property<byte>("ReadingType")
                        .HasColumnType("tinyint");

                    b.Property<double>("ReadingValue")
                        .HasColumnType("float");

                    b.Property<byte>("Unit")
                        .HasColumnType("tinyint");

                    b.HasKey("ReadingId");

                    // Composite index that includes ReadingValue and Unit. A query that fixes
                    // ExternalId, ReadingType and DeviceIndex and asks for a range of OccurredAt,
                    // for example ExternalId 7, ReadingType 2 and DeviceIndex 0 between two times,
                    // seeks straight to that range and reads the value and unit from the index. A
                    // query that omits ReadingType cannot seek past ExternalId, because key
                    // columns can be used only as a leading prefix.
                    b.HasIndex("ExternalId", "ReadingType", "DeviceIndex", "OccurredAt")
                        .HasName("IX_ReadingHistory_ExternalId_ReadingType_DeviceIndex_OccurredAt")
                        .HasAnnotation("SqlServer:Include", new[] { "ReadingValue", "Unit" });

                    b.ToTable("ReadingHistory");
                });

            // A sensor belongs to a required Circuit and optionally to a DTM, with SensorName and
            // SensorType required. SqlUp adds only one statistics object on this table, on
            // (SensorId, SensorType).
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.SensorEF", b =>
                {
                    b.Property<Guid>("SensorId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uniqueidentifier");

                    // Required Guid, matching the required Circuit relationship configured below.
                    b.Property<Guid>("CircuitId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<string>("CreatedBy")
                        .HasColumnType("nvarchar(16)");

                    b.Property<DateTimeOffset>("CreatedDate")
                        .HasColumnType("datetimeoffset");

                    // DtmAddress is a required int even though DtmId is optional, so a sensor with
                    // no DTM still stores a number here, 0 unless it is set.
                    b.Property<int>("DtmAddress")
                        .HasColumnType("int");

                    // Optional; NULL means the sensor has no DTM.
                    b.Property<Guid?>("DtmId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<bool>("IsAvailable")
                        .HasColumnType("bit");

                    b.Property<string>("LastUpdatedBy")
                        .HasColumnType("nvarchar(max)");

                    b.Property<DateTimeOffset?>("LastUpdatedDate")
                        .HasColumnType("datetimeoffset");

                    b.Property<string>("RegistrationStatus")
                        .HasColumnType("nvarchar(32)");

                    b.Property<string>("SensorName")
                        .IsRequired()
                        .HasColumnType("nvarchar(1028)");

                    // Required text of up to 32 characters, and the second column of the one
                    // Sensor statistics object in SqlUp.
                    b.Property<string>("SensorType")
                        .IsRequired()
                        .HasColumnType("nvarchar(32)");

                    b.HasKey("SensorId");

                    b.HasIndex("CircuitId");

                    b.HasIndex("DtmId");

                    b.ToTable("Sensor");
                });

            // SystemSnapshot has no relationships and no indexes. Icon is nvarchar(max) and
            // Timestamp is required.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.SystemSnapshotEF", b =>
                {
                    b.Property<Guid>("SnapshotId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uniqueidentifier");

                    b.Property<string>("Color")
                        .HasColumnType("nvarchar(32)");

                    b.Property<string>("CreatedBy")
                        .HasColumnType("nvarchar(16)");

                    b.Property<DateTimeOffset>("CreatedDate")
                        .HasColumnType("datetimeoffset");

                    b.Property<string>("Icon")
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("LastUpdatedBy")
                        .HasColumnType("nvarchar(16)");

                    b.Property<DateTimeOffset?>("LastUpdatedDate")
                        .HasColumnType("datetimeoffset");

                    b.Property<string>("SnapshotName")
                        .HasColumnType("nvarchar(1028)");

                    b.Property<DateTimeOffset>("Timestamp")
                        .HasColumnType("datetimeoffset");

                    b.HasKey("SnapshotId");

                    b.ToTable("SystemSnapshot");
                });

            // A subtype of PanelEF with no columns of its own. Its rows live in the Panel table
            // with Discriminator AccutronPanel, and querying PanelEF returns them too.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.AccutronPanelEF", b =>
                {
                    b.HasBaseType("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.PanelEF");


                    b.HasDiscriminator().HasValue("AccutronPanel");
                });

            // Same pattern as AccutronPanelEF, with rows marked GenesisDuoPanel in the shared
            // Panel table.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.GenesisDuoPanelEF", b =>
                {
                    b.HasBaseType("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.PanelEF");


                    b.HasDiscriminator().HasValue("GenesisDuoPanel");
                });

            // Adds a nullable ExternalId column to the shared Panel table. Rows of the other panel
            // types leave it NULL.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.GenesisPanelEF", b =>
                {
                    b.HasBaseType("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.PanelEF");

                    b.Property<string>("ExternalId")
                        .HasColumnType("nvarchar(16)");


                    b.HasDiscriminator().HasValue("GenesisPanel");
                });

            // No columns of its own; its rows are marked NGC30Panel in the Panel table.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.NGC30PanelEF", b =>
                {
                    b.HasBaseType("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.PanelEF");


                    b.HasDiscriminator().HasValue("NGC30Panel");
                });

            // No columns of its own; its rows are marked NGC40Panel in the Panel table.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.NGC40PanelEF", b =>
                {
                    b.HasBaseType("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.PanelEF");


                    b.HasDiscriminator().HasValue("NGC40Panel");
                });

            // No columns of its own; its rows are marked NVentPanel in the Panel table.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.NVentPanelEF", b =>
                {
                    b.HasBaseType("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.PanelEF");


                    b.HasDiscriminator().HasValue("NVentPanel");
                });

            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.CircuitEF", b =>
                {
                    // Required, with Restrict. Deleting a Controller that still has Circuits is
                    // refused instead of cascading, so its circuits must be deleted or moved
                    // first. Circuits is the collection on ControllerEF that this relationship
                    // fills.
                    b.HasOne("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.ControllerEF", "Controller")
                        .WithMany("Circuits")
                        .HasForeignKey("ControllerId")
                        .OnDelete(DeleteBehavior.Restrict)
                        .IsRequired();

                    // A second, optional link to ControllerEF, separate from the Controller and
                    // Circuits pair, with no inverse collection and no delete behavior set here.
                    b.HasOne("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.ControllerEF", "LimiterDevice")
                        .WithMany()
                        .HasForeignKey("LimiterDeviceId");

                    // Optional link to ProcessTagEF with no inverse collection on the tag.
                    b.HasOne("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.ProcessTagEF", "ProcessTag")
                        .WithMany()
                        .HasForeignKey("ProcessTagId");
                });

            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.ControllerEF", b =>
                {
                    // Required, with Restrict: a NetworkDevice that still has Controllers cannot
                    // be deleted until they are removed.
                    b.HasOne("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.NetworkDeviceEF", "NetworkDevice")
                        .WithMany()
                        .HasForeignKey("NetworkDeviceId")
                        .OnDelete(DeleteBehavior.Restrict)
                        .IsRequired();

                    // Optional link that fills PanelEF.Controllers; PanelId may be NULL.
                    b.HasOne("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.PanelEF", "Panel")
                        .WithMany("Controllers")
                        .HasForeignKey("PanelId");
                });

            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.NetworkDeviceEF", b =>
                {
                    // Optional link to LocationEF with no inverse collection.
                    b.HasOne("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.LocationEF", "Location")
                        .WithMany()
                        .HasForeignKey("LocationId");
                });

            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.PanelEF", b =>
                {
                    // Optional link, and NetworkDeviceEF has no collection of panels.
                    b.HasOne("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.NetworkDeviceEF", "NetworkDevice")
                        .WithMany()
                        .HasForeignKey("NetworkDeviceId");
                });

            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.SensorEF", b =>
                {
                    // Required, with Restrict: a Circuit that still has Sensors cannot be deleted.
                    // Together with the other two Restrict rules, sensors must go before their
                    // circuit, circuits before their controller, and controllers before their
                    // NetworkDevice.
                    b.HasOne("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.CircuitEF", "Circuit")
                        .WithMany("Sensors")
                        .HasForeignKey("CircuitId")
                        .OnDelete(DeleteBehavior.Restrict)
                        .IsRequired();

                    // Optional link to DTMEF, whose inverse collection is named RTDs.
                    b.HasOne("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.DTMEF", "Dtm")
                        .WithMany("RTDs")
                        .HasForeignKey("DtmId");
                });
#pragma warning restore 612, 618
        }
    }
}
