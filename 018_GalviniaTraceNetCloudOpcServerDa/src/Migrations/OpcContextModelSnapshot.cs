/*
 * Records the EF Core model for OpcContext: six entities, each with a bigint identity key, its
 * column types and its table name. When a new migration is added, EF compares the model built from
 * the entity attributes against this description and emits only the differences, so editing it by
 * hand changes what the next migration produces. Entities are referred to by full type name
 * strings rather than by type.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using System;
using Galvinia.TraceNetCloud.OpcServer.Data.EF.Entities;

namespace Galvinia.TraceNetCloud.OpcServer.Data.EF.Migrations
{
	/// <summary>
	/// Binds this snapshot to OpcContext; the migration tooling uses this attribute to find the
	/// snapshot for a context.
	/// </summary>
	[DbContext(typeof(OpcContext))]
	internal class OpcContextModelSnapshot : ModelSnapshot
	{
		protected override void BuildModel(ModelBuilder modelBuilder)
		{
			#pragma warning disable 612, 618
			// Model-wide settings: ProductVersion is the EF Core version the model was taken with,
			// identifiers may be up to 128 characters, and SQL Server IDENTITY is the default way
			// keys get values.
			modelBuilder
				.HasAnnotation("ProductVersion", "3.1.4")
				.HasAnnotation("Relational:MaxIdentifierLength", 128)
				.HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

			// After the key, the properties are listed alphabetically, not in class order.
			modelBuilder.Entity("Galvinia.TraceNetCloud.OpcServer.Data.EF.Entities.AlarmEventHistory", b =>
				{
					// This is a bigint IDENTITY column, so a new row's id comes from the database,
					// and the factories leave it at 0 to allow that.
					b.Property<long>("AlarmEventId")
						.ValueGeneratedOnAdd()
						.HasColumnType("bigint")
						.HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

					// String lengths come from the Column attributes; SQL Server rejects a value
					// longer than 1024 characters here when the row is saved.
					b.Property<string>("AckComment")
						.HasColumnType("nvarchar(1024)");

					b.Property<string>("AckTimestamp")
						.HasColumnType("nvarchar(22)");

					b.Property<string>("AckedBy")
						.HasColumnType("nvarchar(16)");

					b.Property<bool>("Acknowledged")
						.HasColumnType("bit");

					b.Property<bool>("Active")
						.HasColumnType("bit");

					b.Property<byte>("AlarmTypeId")
						.HasColumnType("tinyint");

					b.Property<string>("Area")
						.HasColumnType("nvarchar(255)");

					b.Property<int>("CategoryId")
						.HasColumnType("int");

					b.Property<string>("CategoryName")
						.HasColumnType("nvarchar(255)");

					b.Property<string>("Condition")
						.HasColumnType("nvarchar(48)");

					b.Property<Guid>("DeviceId")
						.HasColumnType("uniqueidentifier");

					b.Property<byte>("DeviceIndex")
						.HasColumnType("tinyint");

					b.Property<bool>("Enabled")
						.HasColumnType("bit");

					b.Property<string>("EventTimestamp")
						.HasColumnType("nvarchar(22)");

					// This property has no Column attribute, so it becomes nvarchar(max).
					b.Property<string>("FullyQualifiedAlarmName")
						.HasColumnType("nvarchar(max)");

					b.Property<string>("Message")
						.HasColumnType("nvarchar(1024)");

					b.Property<string>("Quality")
						.HasColumnType("nvarchar(16)");

					// A C# short becomes smallint, which covers -32768 to 32767.
					b.Property<short>("Severity")
						.HasColumnType("smallint");

					b.Property<string>("Source")
						.HasColumnType("nvarchar(255)");

					b.Property<string>("SubCondition")
						.HasColumnType("nvarchar(48)");

					b.HasKey("AlarmEventId");

					// The table name differs from the class name: history alarms are stored in
					// AlarmEventHistorian.
					b.ToTable("AlarmEventHistorian");
				});

			// Has the same columns as AlarmEventHistory because both derive from BaseAlarmEvent;
			// only the table differs.
			modelBuilder.Entity("Galvinia.TraceNetCloud.OpcServer.Data.EF.Entities.CurrentAlarmEvent", b =>
				{
					b.Property<long>("AlarmEventId")
						.ValueGeneratedOnAdd()
						.HasColumnType("bigint")
						.HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

					b.Property<string>("AckComment")
						.HasColumnType("nvarchar(1024)");

					b.Property<string>("AckTimestamp")
						.HasColumnType("nvarchar(22)");

					b.Property<string>("AckedBy")
						.HasColumnType("nvarchar(16)");

					b.Property<bool>("Acknowledged")
						.HasColumnType("bit");

					b.Property<bool>("Active")
						.HasColumnType("bit");

					b.Property<byte>("AlarmTypeId")
						.HasColumnType("tinyint");

					b.Property<string>("Area")
						.HasColumnType("nvarchar(255)");

					b.Property<int>("CategoryId")
						.HasColumnType("int");

					b.Property<string>("CategoryName")
						.HasColumnType("nvarchar(255)");

					b.Property<string>("Condition")
						.HasColumnType("nvarchar(48)");

					b.Property<Guid>("DeviceId")
						.HasColumnType("uniqueidentifier");

					b.Property<byte>("DeviceIndex")
						.HasColumnType("tinyint");

					b.Property<bool>("Enabled")
						.HasColumnType("bit");

					b.Property<string>("EventTimestamp")
						.HasColumnType("nvarchar(22)");

					b.Property<string>("FullyQualifiedAlarmName")
						.HasColumnType("nvarchar(max)");

					b.Property<string>("Message")
						.HasColumnType("nvarchar(1024)");

					b.Property<string>("Quality")
						.HasColumnType("nvarchar(16)");

					b.Property<short>("Severity")
						.HasColumnType("smallint");

					b.Property<string>("Source")
						.HasColumnType("nvarchar(255)");

					b.Property<string>("SubCondition")
						.HasColumnType("nvarchar(48)");

					b.HasKey("AlarmEventId");

					// Current alarms are kept in CurrentAlarmEvents, separate from the history
					// table, and each table has its own identity sequence.
					b.ToTable("CurrentAlarmEvents");
				});

			// CurrentReading: Value is a double stored as the 8-byte SQL float, and TagName is
			// capped at 1028 characters.
			modelBuilder.Entity("Galvinia.TraceNetCloud.OpcServer.Data.EF.Entities.CurrentReading", b =>
				{
					b.Property<long>("ReadingId")
						.ValueGeneratedOnAdd()
						.HasColumnType("bigint")
						.HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

					b.Property<Guid>("DeviceId")
						.HasColumnType("uniqueidentifier");

					b.Property<byte>("DeviceIndex")
						.HasColumnType("tinyint");

					b.Property<byte>("ReadingTypeId")
						.HasColumnType("tinyint");

					b.Property<string>("TagName")
						.HasColumnType("nvarchar(1028)");

					b.Property<string>("Timestamp")
						.HasColumnType("nvarchar(22)");

					// The class gives Units an empty-string default, but the column stays nullable
					// because no IsRequired is set.
					b.Property<string>("Units")
						.HasColumnType("nvarchar(32)");

					b.Property<double>("Value")
						.HasColumnType("float");

					b.HasKey("ReadingId");

					// Current readings are stored in CurrentReadings.
					b.ToTable("CurrentReadings");
				});

			// CurrentSetting follows the reading layout but has a text Value and an int type id.
			modelBuilder.Entity("Galvinia.TraceNetCloud.OpcServer.Data.EF.Entities.CurrentSetting", b =>
				{
					b.Property<long>("SettingId")
						.ValueGeneratedOnAdd()
						.HasColumnType("bigint")
						.HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

					b.Property<Guid>("DeviceId")
						.HasColumnType("uniqueidentifier");

					b.Property<byte>("DeviceIndex")
						.HasColumnType("tinyint");

					// The entity's ushort SettingTypeId is held in an int column: SQL Server has
					// no unsigned 16-bit type, and int covers 0 to 65535.
					b.Property<int>("SettingTypeId")
						.HasColumnType("int");

					b.Property<string>("TagName")
						.HasColumnType("nvarchar(1028)");

					b.Property<string>("Timestamp")
						.HasColumnType("nvarchar(22)");

					b.Property<string>("Units")
						.HasColumnType("nvarchar(32)");

					// Setting values have no length cap, unlike the numeric reading values.
					b.Property<string>("Value")
						.HasColumnType("nvarchar(max)");

					b.HasKey("SettingId");

					b.ToTable("CurrentSettings");
				});

			// ReadingHistory has the same columns as CurrentReading, since both come from
			// BaseReading.
			modelBuilder.Entity("Galvinia.TraceNetCloud.OpcServer.Data.EF.Entities.ReadingHistory", b =>
				{
					b.Property<long>("ReadingId")
						.ValueGeneratedOnAdd()
						.HasColumnType("bigint")
						.HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

					b.Property<Guid>("DeviceId")
						.HasColumnType("uniqueidentifier");

					b.Property<byte>("DeviceIndex")
						.HasColumnType("tinyint");

					b.Property<byte>("ReadingTypeId")
						.HasColumnType("tinyint");

					b.Property<string>("TagName")
						.HasColumnType("nvarchar(1028)");

					b.Property<string>("Timestamp")
						.HasColumnType("nvarchar(22)");

					b.Property<string>("Units")
						.HasColumnType("nvarchar(32)");

					b.Property<double>("Value")
						.HasColumnType("float");

					b.HasKey("ReadingId");

					// History readings are stored in ReadingHistorian, so their ids are not shared
					// with CurrentReadings.
					b.ToTable("ReadingHistorian");
				});

			// SettingHistory matches CurrentSetting column for column.
			modelBuilder.Entity("Galvinia.TraceNetCloud.OpcServer.Data.EF.Entities.SettingHistory", b =>
				{
					b.Property<long>("SettingId")
						.ValueGeneratedOnAdd()
						.HasColumnType("bigint")
						.HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

					b.Property<Guid>("DeviceId")
						.HasColumnType("uniqueidentifier");

					b.Property<byte>("DeviceIndex")
						.HasColumnType("tinyint");

					b.Property<int>("SettingTypeId")
						.HasColumnType("int");

					b.Property<string>("TagName")
						.HasColumnType("nvarchar(1028)");

					b.Property<string>("Timestamp")
						.HasColumnType("nvarchar(22)");

					b.Property<string>("Units")
						.HasColumnType("nvarchar(32)");

					b.Property<string>("Value")
						.HasColumnType("nvarchar(max)");

					b.HasKey("SettingId");

					// History settings are stored in SettingHistorian, with an identity sequence
					// separate from CurrentSettings.
					b.ToTable("SettingHistorian");
				});
#pragma warning restore 612, 618
		}
	}
}
