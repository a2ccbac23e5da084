/*
 * Records the model Entity Framework Core last saw for ReportingContext, so the tooling can
 * compare the current entity classes against it when adding the next migration. It first sets
 * model-wide SQL Server annotations. It then describes both reporting tables in the rpt schema
 * property by property, naming each entity by its full type name as a string. The column types
 * repeat the annotations on the entity classes; if the two drift apart, the next migration will
 * carry the difference as a column change.
 */
using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;

namespace Galvinia.TraceNetCloud.Data.Reporting.Migrations
{
    /// <summary>
    /// Ties the snapshot to ReportingContext, so the tooling picks this one when the assembly holds
    /// migrations for more than one context.
    /// </summary>
    [DbContext(typeof(ReportingContext))]
    internal class ReportingContextModelSnapshot : ModelSnapshot
    {
        protected override void BuildModel(ModelBuilder modelBuilder)
        {
            // Identity columns become the model's default key generation strategy, and 128 is the
            // longest identifier the model allows for table and column names.
            modelBuilder
                .HasAnnotation("ProductVersion", "3.1.4")
                .HasAnnotation("Relational:MaxIdentifierLength", 128)
                .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

            // The entity is named by its full type name in a string, which must match the
            // namespace and name of the entity class.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.Reporting.Entities.CircuitAlarmReport", b =>
                {
                    // ValueGeneratedOnAdd with the identity strategy lets SQL Server assign Id on
                    // insert, so a new entity saved with Id 0 gets its real value from the
                    // database.
                    b.Property<long>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bigint")
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

                    b.Property<DateTime?>("AcknowledgedState")
                        .HasColumnType("datetime2");

                    b.Property<DateTime?>("AcknowledgingState")
                        .HasColumnType("datetime2");

                    b.Property<DateTime>("ActiveState")
                        .HasColumnType("datetime2");

                    b.Property<decimal>("AlarmThreshold")
                        .HasColumnType("numeric(7,2)");

                    b.Property<string>("AlarmType")
                        .HasColumnType("nvarchar(50)");

                    b.Property<string>("AlarmUserAcked")
                        .HasColumnType("nvarchar(50)");

                    b.Property<Guid>("CircuitId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<string>("CircuitName")
                        .HasColumnType("nvarchar(256)");

                    b.Property<Guid>("ControllerId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<string>("ControllerName")
                        .HasColumnType("nvarchar(256)");

                    b.Property<string>("ControllerType")
                        .HasColumnType("nvarchar(32)");

                    b.Property<int>("DeviceIndex")
                        .HasColumnType("int");

                    // tinyint columns are recorded as byte even though the entity property is an
                    // int, so the stored range is 0 to 255.
                    b.Property<byte>("IsTerminated")
                        .HasColumnType("tinyint");

                    b.Property<string>("Location")
                        .HasColumnType("nvarchar(50)");

                    b.Property<Guid?>("LocationId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<DateTime?>("NormalState")
                        .HasColumnType("datetime2");

                    b.Property<DateTime?>("NoteDateTime")
                        .HasColumnType("datetime2");

                    b.Property<string>("NotedBy")
                        .HasColumnType("nvarchar(50)");

                    b.Property<string>("Panel")
                        .HasColumnType("nvarchar(256)");

                    b.Property<Guid?>("PanelId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<string>("RecentCircuitNote")
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("SensorReadings")
                        .HasColumnType("nvarchar(2000)");

                    // numeric(7,2) allows seven digits in all with two after the point, for a
                    // largest value of 99999.99.
                    b.Property<decimal>("SensorValue")
                        .HasColumnType("numeric(7,2)");

                    b.Property<decimal>("ThresholdSensorValueDelta")
                        .HasColumnType("numeric(7,2)");

                    b.Property<string>("Unit")
                        .HasColumnType("nvarchar(50)");

                    // Id is the primary key; the properties above are listed by name after it, not
                    // in the order they appear in the class.
                    b.HasKey("Id");

                    // Both tables live in the rpt schema, matching the Table attributes on the
                    // entity classes.
                    b.ToTable("CircuitAlarmReport", "rpt");
                });

            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.Reporting.Entities.SiteOverviewReport", b =>
                {
                    b.Property<Guid>("CircuitId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<string>("CircuitName")
                        .HasColumnType("nvarchar(1024)");

                    b.Property<int>("CircuitNumber")
                        .HasColumnType("int");

                    b.Property<byte>("CommError")
                        .HasColumnType("tinyint");

                    b.Property<string>("ExternalId")
                        .HasColumnType("nvarchar(50)");

                    b.Property<long>("Id")
                        .HasColumnType("bigint");

                    b.Property<byte>("IsDisabled")
                        .HasColumnType("tinyint");

                    b.Property<string>("LocationName")
                        .HasColumnType("nvarchar(1024)");

                    b.Property<byte>("LockoutTagOut")
                        .HasColumnType("tinyint");

                    b.Property<int>("NumberOfAcknowledgedAlarms")
                        .HasColumnType("int");

                    b.Property<int>("NumberOfActiveAlarms")
                        .HasColumnType("int");

                    b.Property<int>("NumberOfPendingAlarms")
                        .HasColumnType("int");

                    // PanelId is recorded as nullable, the state reached after the migration that
                    // altered this column.
                    b.Property<Guid?>("PanelId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<string>("PanelName")
                        .HasColumnType("nvarchar(1024)");

                    b.Property<string>("ProcessTagName")
                        .HasColumnType("nvarchar(1024)");

                    b.ToTable("SiteOverviewReport", "rpt");
                });
        }
    }
}
