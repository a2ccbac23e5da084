/*
 * Builds the initial relational schema for the EF Core context EFContext. Up creates thirteen
 * tables and then 25 single-column indexes. Tables are created so that each foreign key's target
 * already exists when the referencing table is defined: NetworkDevice comes before Panel, Panel
 * before Controller, Controller before Circuit, and Circuit and DTM before DeviceSetting and
 * Sensor. MigrationBuilder only records operations, and EF Core emits SQL for them in call order
 * when the migration is applied, so moving a CreateTable call above the table it references breaks
 * the script.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace Galvinia.TraceNetCloud.Data.EntityFramework.Migrations
{
    [DbContext(typeof(EFContext))]
    [Migration("20200604200845_InitialScript")]
    public partial class InitialScript : Migration
    {
        /// <summary>
        /// EF Core calls Up when this migration is applied to a database, for example through
        /// Database.Migrate or the dotnet ef database update command. After Up succeeds, the id in
        /// the Migration attribute is recorded in the migrations history table, so the same
        /// operations are not run again on that database.
        /// </summary>
        protected override void Up(
            MigrationBuilder migrationBuilder
        )
        {
            // The "SqlServer:Identity" annotation with "1, 1" makes AlarmId an identity column
            // with seed 1 and step 1. The first inserted row gets 1 and the next gets 2, so
            // inserts must not set AlarmId themselves. The null second argument leaves the table
            // in the connection's default schema. The last lambda declares the primary key
            // constraint PK_Alarm. Apart from the key, only CreationDate and CreatedOn are NOT
            // NULL.
            migrationBuilder
                .CreateTable(
                    "Alarm",
                    table =>
                        new
                        {
                            AlarmId = table
                                        .Column<long>(nullable: false)
                                        .Annotation(
                                            "SqlServer:Identity",
                                            "1, 1"
                                        ),
                            AlarmType = table.Column<string>(nullable: true),
                            CreationDate =
                                table.Column<System
                                     .DateTimeOffset>(nullable: false),
                            AlarmState = table.Column<string>(nullable: true),
                            ExternalId = table.Column<string>(nullable: true),
                            CreatedBy = table.Column<string>(nullable: true),
                            CreatedOn =
                                table.Column<System
                                     .DateTimeOffset>(nullable: false),
                        },
                    null,
                    table => table.PrimaryKey("PK_Alarm", x => x.AlarmId)
                );

            // The primary key is the identity column Id, and the Guid DeviceId is a separate
            // required column. Nothing in this table makes DeviceId unique, and its index below is
            // not unique either. MacAddress and ExternalId are NOT NULL, so an insert without them
            // fails. UpdatedOn is the only nullable timestamp here.
            migrationBuilder
                .CreateTable(
                    "Device",
                    table =>
                        new
                        {
                            Id = table
                                     .Column<long>(nullable: false)
                                     .Annotation(
                                         "SqlServer:Identity",
                                         "1, 1"
                                     ),
                            DeviceId = table.Column<System.Guid>(nullable: false),
                            MacAddress = table.Column<string>(nullable: false),
                            ExternalId = table.Column<string>(nullable: false),
                            LatestFirmwareVersion = table.Column<string>(nullable: true),
                            CreationDate =
                                table.Column<System
                                     .DateTimeOffset>(nullable: false),
                            UpdatedOn =
                                table.Column<System
                                     .DateTimeOffset>(nullable: true),
                            CreatedBy = table.Column<string>(nullable: true),
                            CreatedOn =
                                table.Column<System
                                     .DateTimeOffset>(nullable: false),
                        },
                    null,
                    table => table.PrimaryKey("PK_Device", x => x.Id)
                );

            // DTM holds nothing but its Guid key. There is no identity annotation, so the database
            // generates nothing and every insert must carry its own DtmId. Sensor.DtmId points
            // here through a required foreign key, so a DTM row must exist before any Sensor that
            // names it.
            migrationBuilder
                .CreateTable(
                    "DTM",
                    table =>
                        new
                        {
                            DtmId = table.Column<System.Guid>(nullable: false),
                        },
                    null,
                    table => table.PrimaryKey("PK_DTM", x => x.DtmId)
                );

            // Follows the same layout as Device. The identity column Id is the primary key, and
            // FirmwareInfoId is a separate required Guid with a non-unique index. Every text
            // column is nullable, so a row needs only FirmwareInfoId and CreatedOn from the
            // caller.
            migrationBuilder
                .CreateTable(
                    "FirmwareInfo",
                    table =>
                        new
                        {
                            Id = table
                                     .Column<long>(nullable: false)
                                     .Annotation(
                                         "SqlServer:Identity",
                                         "1, 1"
                                     ),
                            FirmwareInfoId = table.Column<System.Guid>(nullable: false),
                            FileName = table.Column<string>(nullable: true),
                            InternalVersionNumber = table.Column<string>(nullable: true),
                            VersionNumber = table.Column<string>(nullable: true),
                            ReleaseNotes = table.Column<string>(nullable: true),
                            CreatedBy = table.Column<string>(nullable: true),
                            CreatedOn =
                                table.Column<System
                                     .DateTimeOffset>(nullable: false),
                        },
                    null,
                    table => table.PrimaryKey("PK_FirmwareInfo", x => x.Id)
                );

            // DeviceId and FirmwareInfoId are plain indexed Guid columns with no foreign key
            // declared on them here. The database therefore checks them against no other table.
            // UpdateStatus (short) and FailureReason (int) are NOT NULL with no default given, so
            // each insert must supply both even when no failure occurred. CompletedOn is the only
            // nullable timestamp in the table.
            migrationBuilder
                .CreateTable(
                    "FirmwareUpdateProgress",
                    table =>
                        new
                        {
                            Id = table
                                     .Column<long>(nullable: false)
                                     .Annotation(
                                         "SqlServer:Identity",
                                         "1, 1"
                                     ),
                            DeviceId = table.Column<System.Guid>(nullable: false),
                            FirmwareInfoId = table.Column<System.Guid>(nullable: false),
                            VersionNumber = table.Column<string>(nullable: true),
                            UpdateStatus = table.Column<short>(nullable: false),
                            StartedOn =
                                table.Column<System
                                     .DateTimeOffset>(nullable: false),
                            CompletedOn =
                                table.Column<System
                                     .DateTimeOffset>(nullable: true),
                            FailureReason = table.Column<int>(nullable: false),
                            FailureStep = table.Column<string>(nullable: true),
                            UpdatedOn =
                                table.Column<System
                                     .DateTimeOffset>(nullable: false),
                            CreatedBy = table.Column<string>(nullable: true),
                            CreatedOn =
                                table.Column<System
                                     .DateTimeOffset>(nullable: false),
                        },
                    null,
                    table =>
                        table.PrimaryKey(
                            "PK_FirmwareUpdateProgress",
                            x => x.Id
                        )
                );

            // MessageId is an identity key, assigned 1, 2, 3 and so on by the database. ClientId
            // is a required bigint with no foreign key or index in this migration. Content, Status
            // and Error may be null, but MessageDate, UpdatedOn and CreatedOn must always be
            // supplied.
            migrationBuilder
                .CreateTable(
                    "Message",
                    table =>
                        new
                        {
                            MessageId = table
                                            .Column<long>(nullable: false)
                                            .Annotation(
                                                "SqlServer:Identity",
                                                "1, 1"
                                            ),
                            ClientId = table.Column<long>(nullable: false),
                            Type = table.Column<string>(nullable: true),
                            MessageDate =
                                table.Column<System
                                     .DateTimeOffset>(nullable: false),
                            UpdatedBy = table.Column<string>(nullable: true),
                            UpdatedOn =
                                table.Column<System
                                     .DateTimeOffset>(nullable: false),
                            Content = table.Column<string>(nullable: true),
                            Status = table.Column<string>(nullable: true),
                            Error = table.Column<string>(nullable: true),
                            CreatedBy = table.Column<string>(nullable: true),
                            CreatedOn =
                                table.Column<System
                                     .DateTimeOffset>(nullable: false),
                        },
                    null,
                    table =>
                        table.PrimaryKey("PK_Message", x => x.MessageId)
                );

            // NetworkDevice has to exist before Panel and Controller, because their
            // BonefishNetworkDeviceId foreign keys point at NetworkDeviceId. SQL Server rejects a
            // foreign key to a table that has not been created yet. Its Guid key has no identity
            // annotation, so callers supply it, and NetworkDeviceType is NOT NULL.
            migrationBuilder
                .CreateTable(
                    "NetworkDevice",
                    table =>
                        new
                        {
                            NetworkDeviceId = table
                                .Column<System
                                     .Guid>(nullable: false),
                            Name = table.Column<string>(nullable: true),
                            NetworkDeviceType = table.Column<string>(nullable: false),
                            CreatedBy = table.Column<string>(nullable: true),
                            CreatedOn =
                                table.Column<System
                                     .DateTimeOffset>(nullable: false),
                        },
                    null,
                    table =>
                        table.PrimaryKey(
                            "PK_NetworkDevice",
                            x => x.NetworkDeviceId
                        )
                );

            // ReadingId is an identity key, and Value stores the measurement as a required double.
            // SensorEFSensorId is a required bigint. This migration gives it no index or foreign
            // key, and ExternalId is the only column of Reading indexed below.
            migrationBuilder
                .CreateTable(
                    "Reading",
                    table =>
                        new
                        {
                            ReadingId = table
                                            .Column<long>(nullable: false)
                                            .Annotation(
                                                "SqlServer:Identity",
                                                "1, 1"
                                            ),
                            ExternalId = table.Column<string>(nullable: true),
                            ReadingType = table.Column<string>(nullable: true),
                            SensorEFSensorId = table.Column<long>(nullable: false),
                            CreationDate =
                                table.Column<System
                                     .DateTimeOffset>(nullable: false),
                            Value = table.Column<double>(nullable: false),
                            Unit = table.Column<string>(nullable: true),
                            Units = table.Column<string>(nullable: true),
                            CreatedBy = table.Column<string>(nullable: true),
                            CreatedOn =
                                table.Column<System
                                     .DateTimeOffset>(nullable: false),
                        },
                    null,
                    table =>
                        table.PrimaryKey("PK_Reading", x => x.ReadingId)
                );

            // Panel is created after NetworkDevice because its constraints lambda adds a foreign
            // key to that table. PanelType is required. BonefishNetworkDeviceId and SiteId are
            // both nullable, so a panel can be stored without either; SiteId has no constraint in
            // this migration.
            migrationBuilder
                .CreateTable(
                    "Panel",
                    table =>
                        new
                        {
                            PanelId = table.Column<System.Guid>(nullable: false),
                            Name = table.Column<string>(nullable: true),
                            Description = table.Column<string>(nullable: true),
                            Location = table.Column<string>(nullable: true),
                            CreatedBy = table.Column<string>(nullable: true),
                            CreatedOn =
                                table.Column<System
                                     .DateTimeOffset>(nullable: false),
                            PanelType = table.Column<string>(nullable: false),
                            Tag = table.Column<string>(nullable: true),
                            BonefishNetworkDeviceId =
                                table.Column<System.Guid>(nullable: true),
                            SiteId =
                                table.Column<System.Guid>(nullable: true),
                        },
                    null,
                    table =>
                    {
                        // Declaring the primary key and the foreign key in the same constraints
                        // lambda makes both part of a single CREATE TABLE operation rather than
                        // separate ALTER TABLE steps.
                        table.PrimaryKey("PK_Panel", x => x.PanelId);
                        // With Restrict, a NetworkDevice row cannot be deleted while any Panel
                        // still references it; those panels must be cleared or repointed first. A
                        // null BonefishNetworkDeviceId is not checked, so unlinked panels are
                        // allowed.
                        table.ForeignKey(
                            "FK_Panel_NetworkDevice_BonefishNetworkDeviceId",
                            x => x.BonefishNetworkDeviceId,
                            "NetworkDevice",
                            "NetworkDeviceId",
                            onDelete: ReferentialAction.Restrict
                        );
                    }
                );

            // Controller follows both NetworkDevice and Panel because it has foreign keys to each.
            // NetworkDeviceId is a required Guid, separate from the optional
            // BonefishNetworkDeviceId; only the latter is constrained below, and both are indexed.
            // ConnectionStatus is stored as an int and ControllerType as a required string.
            migrationBuilder
                .CreateTable(
                    "Controller",
                    table =>
                        new
                        {
                            ControllerId = table
                                               .Column<System
                                                    .Guid>(nullable: false),
                            Name = table.Column<string>(nullable: true),
                            BonefishNetworkDeviceId =
                                table.Column<System.Guid>(nullable: true),
                            NetworkDeviceId = table.Column<System.Guid>(nullable: false),
                            PanelId = table.Column<System.Guid>(nullable: true),
                            ConnectionStatus = table.Column<int>(nullable: false),
                            ControllerType = table.Column<string>(nullable: false),
                            Description = table.Column<string>(nullable: true),
                            CreatedBy = table.Column<string>(nullable: true),
                            CreatedOn =
                                table.Column<System
                                     .DateTimeOffset>(nullable: false),
                        },
                    null,
                    table =>
                    {
                        table.PrimaryKey("PK_Controller", x => x.ControllerId);
                        // Same rule as on Panel: a NetworkDevice referenced by any Controller
                        // cannot be deleted, and a null value skips the check.
                        table.ForeignKey(
                            "FK_Controller_NetworkDevice_BonefishNetworkDeviceId",
                            x => x.BonefishNetworkDeviceId,
                            "NetworkDevice",
                            "NetworkDeviceId",
                            onDelete: ReferentialAction.Restrict
                        );
                        // PanelId is optional, so a controller may sit outside any panel. When
                        // PanelId is set, it must name an existing Panel, and that Panel cannot be
                        // deleted until its controllers are moved or removed.
                        table.ForeignKey(
                            "FK_Controller_Panel_PanelId",
                            x => x.PanelId,
                            "Panel",
                            "PanelId",
                            onDelete: ReferentialAction.Restrict
                        );
                    }
                );

            // Circuit references Controller through two columns: the required ControllerId and the
            // optional LimiterDeviceId. Both target Controller.ControllerId, so one circuit can
            // point at one controller as its ControllerId and at another, or the same one, as its
            // LimiterDeviceId.
            migrationBuilder
                .CreateTable(
                    "Circuit",
                    table =>
                        new
                        {
                            CircuitId = table.Column<System.Guid>(nullable: false),
                            CircuitName = table.Column<string>(nullable: true),
                            ControllerId = table.Column<System.Guid>(nullable: false),
                            LimiterDeviceId =
                                table.Column<System.Guid>(nullable: true),
                            CircuitType = table.Column<string>(nullable: true),
                            Description = table.Column<string>(nullable: true),
                            CreatedBy = table.Column<string>(nullable: true),
                            CreatedOn =
                                table.Column<System
                                     .DateTimeOffset>(nullable: false),
                        },
                    null,
                    table =>
                    {
                        table.PrimaryKey("PK_Circuit", x => x.CircuitId);
                        // This foreign key is required. An insert fails unless ControllerId names
                        // an existing Controller, and deleting that controller fails while the
                        // circuit remains.
                        table.ForeignKey(
                            "FK_Circuit_Controller_ControllerId",
                            x => x.ControllerId,
                            "Controller",
                            "ControllerId",
                            onDelete: ReferentialAction.Restrict
                        );
                        // Both foreign keys to Controller use Restrict, so deleting a controller
                        // is blocked whichever column references it. No delete cascades along
                        // either path.
                        table.ForeignKey(
                            "FK_Circuit_Controller_LimiterDeviceId",
                            x => x.LimiterDeviceId,
                            "Controller",
                            "ControllerId",
                            onDelete: ReferentialAction.Restrict
                        );
                    }
                );

            // SettingId is an identity key. StartDate is required and EndDate nullable, and both
            // are indexed below for date filters. DeviceId is a required Guid with no foreign key
            // in this migration. The only link to another table is the optional
            // CircuitEFCircuitId, which is why Circuit must be created first.
            migrationBuilder
                .CreateTable(
                    "DeviceSetting",
                    table =>
                        new
                        {
                            SettingId = table
                                            .Column<long>(nullable: false)
                                            .Annotation(
                                                "SqlServer:Identity",
                                                "1, 1"
                                            ),
                            DeviceId = table.Column<System.Guid>(nullable: false),
                            SettingKey = table.Column<string>(nullable: true),
                            SettingValue = table.Column<string>(nullable: true),
                            SettingType = table.Column<string>(nullable: true),
                            Description = table.Column<string>(nullable: true),
                            StartDate =
                                table.Column<System
                                     .DateTimeOffset>(nullable: false),
                            EndDate =
                                table.Column<System
                                     .DateTimeOffset>(nullable: true),
                            CreatedBy = table.Column<string>(nullable: true),
                            CreatedOn =
                                table.Column<System
                                     .DateTimeOffset>(nullable: false),
                            UpdatedBy = table.Column<string>(nullable: true),
                            UpdatedOn =
                                table.Column<System
                                     .DateTimeOffset>(nullable: true),
                            CircuitEFCircuitId =
                                table.Column<System.Guid>(nullable: true),
                        },
                    null,
                    table =>
                    {
                        // Because the key is the identity SettingId, several rows may share the
                        // same DeviceId and SettingKey; this migration adds no unique constraint
                        // over those columns.
                        table.PrimaryKey(
                            "PK_DeviceSetting",
                            x => x.SettingId
                        );
                        // A null CircuitEFCircuitId leaves the setting unattached. A non-null
                        // value must match a Circuit row, and that Circuit cannot be deleted while
                        // the setting points to it.
                        table.ForeignKey(
                            "FK_DeviceSetting_Circuit_CircuitEFCircuitId",
                            x => x.CircuitEFCircuitId,
                            "Circuit",
                            "CircuitId",
                            onDelete: ReferentialAction.Restrict
                        );
                    }
                );

            // Sensor is the last table because it needs both Circuit and DTM. ExternalId, DtmId
            // and Name are NOT NULL while CircuitId is optional, so every sensor must name a DTM
            // but need not name a circuit. SensorType is stored as an int, and the Guid key is
            // supplied by the caller.
            migrationBuilder
                .CreateTable(
                    "Sensor",
                    table =>
                        new
                        {
                            SensorId = table.Column<System.Guid>(nullable: false),
                            ExternalId = table.Column<string>(nullable: false),
                            DtmId = table.Column<System.Guid>(nullable: false),
                            Name = table.Column<string>(nullable: false),
                            CircuitId = table.Column<System.Guid>(nullable: true),
                            SensorType = table.Column<int>(nullable: false),
                            CreatedBy = table.Column<string>(nullable: true),
                            CreatedOn =
                                table.Column<System
                                     .DateTimeOffset>(nullable: false),
                        },
                    null,
                    table =>
                    {
                        table.PrimaryKey("PK_Sensor", x => x.SensorId);
                        // When CircuitId is null the check is skipped. Otherwise the Circuit must
                        // exist, and it cannot be deleted while this sensor references it.
                        table.ForeignKey(
                            "FK_Sensor_Circuit_CircuitId",
                            x => x.CircuitId,
                            "Circuit",
                            "CircuitId",
                            onDelete: ReferentialAction.Restrict
                        );
                        // This link to DTM is required and uses Restrict, so a DTM row cannot be
                        // deleted while any Sensor names it in DtmId.
                        table.ForeignKey(
                            "FK_Sensor_DTM_DtmId",
                            x => x.DtmId,
                            "DTM",
                            "DtmId",
                            onDelete: ReferentialAction.Restrict
                        );
                    }
                );

            // Indexes are created only after every table exists, since each CreateIndex needs its
            // table. Called with just a name, a table and one column, CreateIndex builds a
            // non-unique index, so many alarms may share one AlarmState. The index speeds
            // filtering on that column but enforces nothing.
            migrationBuilder.CreateIndex(
                "IX_Alarm_AlarmState",
                "Alarm",
                "AlarmState"
            );

            migrationBuilder.CreateIndex(
                "IX_Alarm_AlarmType",
                "Alarm",
                "AlarmType"
            );

            migrationBuilder.CreateIndex(
                "IX_Alarm_ExternalId",
                "Alarm",
                "ExternalId"
            );

            // The index name says Name but the indexed column is CircuitName. Any later migration
            // that drops or renames this index must use IX_Circuit_Name exactly as written here.
            migrationBuilder.CreateIndex(
                "IX_Circuit_Name",
                "Circuit",
                "CircuitName"
            );

            // SQL Server does not index foreign key columns by itself. This index and the next one
            // support joins from Circuit to Controller and the Restrict lookups made when a
            // Controller row is deleted.
            migrationBuilder.CreateIndex(
                "IX_Circuit_ControllerId",
                "Circuit",
                "ControllerId"
            );

            migrationBuilder.CreateIndex(
                "IX_Circuit_LimiterDeviceId",
                "Circuit",
                "LimiterDeviceId"
            );

            // Indexes Controller's nullable foreign key column to NetworkDevice; rows with a null
            // value are still stored in the index.
            migrationBuilder.CreateIndex(
                "IX_Controller_BonefishNetworkDeviceId",
                "Controller",
                "BonefishNetworkDeviceId"
            );

            migrationBuilder.CreateIndex(
                "IX_Controller_Name",
                "Controller",
                "Name"
            );

            // NetworkDeviceId is indexed for lookups even though no constraint ties it to another
            // table.
            migrationBuilder.CreateIndex(
                "IX_Controller_NetworkDeviceId",
                "Controller",
                "NetworkDeviceId"
            );

            // Supports finding a panel's controllers and the Restrict check run when a Panel is
            // deleted.
            migrationBuilder.CreateIndex(
                "IX_Controller_PanelId",
                "Controller",
                "PanelId"
            );

            // Not unique, like every index created here, so two Device rows may hold the same
            // DeviceId and a lookup can return more than one row.
            migrationBuilder.CreateIndex(
                "IX_Device_DeviceId",
                "Device",
                "DeviceId"
            );

            migrationBuilder.CreateIndex(
                "IX_Device_ExternalId",
                "Device",
                "ExternalId"
            );

            // Covers the foreign key from DeviceSetting to Circuit, used by joins and by the
            // delete check on Circuit.
            migrationBuilder.CreateIndex(
                "IX_DeviceSetting_CircuitEFCircuitId",
                "DeviceSetting",
                "CircuitEFCircuitId"
            );

            migrationBuilder.CreateIndex(
                "IX_DeviceSetting_DeviceId",
                "DeviceSetting",
                "DeviceId"
            );

            // Together with the StartDate index below, this serves range filters on the two
            // setting dates. Rows whose EndDate is null are included in the index.
            migrationBuilder.CreateIndex(
                "IX_DeviceSetting_EndDate",
                "DeviceSetting",
                "EndDate"
            );

            migrationBuilder.CreateIndex(
                "IX_DeviceSetting_StartDate",
                "DeviceSetting",
                "StartDate"
            );

            migrationBuilder.CreateIndex(
                "IX_FirmwareInfo_FileName",
                "FirmwareInfo",
                "FileName"
            );

            // As with Device.DeviceId, this index speeds lookups by FirmwareInfoId without
            // preventing duplicates.
            migrationBuilder.CreateIndex(
                "IX_FirmwareInfo_FirmwareInfoId",
                "FirmwareInfo",
                "FirmwareInfoId"
            );

            // Indexes the two Guid columns of FirmwareUpdateProgress so progress rows can be found
            // by device or by firmware build.
            migrationBuilder.CreateIndex(
                "IX_FirmwareUpdateProgress_DeviceId",
                "FirmwareUpdateProgress",
                "DeviceId"
            );

            migrationBuilder.CreateIndex(
                "IX_FirmwareUpdateProgress_FirmwareInfoId",
                "FirmwareUpdateProgress",
                "FirmwareInfoId"
            );

            // Lets progress rows be filtered by version string; nullable values are included.
            migrationBuilder.CreateIndex(
                "IX_FirmwareUpdateProgress_VersionNumber",
                "FirmwareUpdateProgress",
                "VersionNumber"
            );

            // Covers Panel's foreign key to NetworkDevice, matching the Controller index on the
            // same column name.
            migrationBuilder.CreateIndex(
                "IX_Panel_BonefishNetworkDeviceId",
                "Panel",
                "BonefishNetworkDeviceId"
            );

            migrationBuilder.CreateIndex(
                "IX_Reading_ExternalId",
                "Reading",
                "ExternalId"
            );

            // The last two operations index both Sensor foreign keys. They support lookups of a
            // circuit's or a DTM's sensors and the Restrict checks when a Circuit or DTM row is
            // deleted.
            migrationBuilder.CreateIndex(
                "IX_Sensor_CircuitId",
                "Sensor",
                "CircuitId"
            );

            migrationBuilder.CreateIndex(
                "IX_Sensor_DtmId",
                "Sensor",
                "DtmId"
            );
        }
    }
}
