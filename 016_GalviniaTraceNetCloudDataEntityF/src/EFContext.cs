/*
 * Configures the EF Core model for the trace-net data: table names, keys, relationships, indexes,
 * declared triggers and a discriminator for the panel hierarchy. It also stamps audit fields on
 * every save routed through its overrides. OnModelCreating runs once when the model is built, and
 * its steps add up on the same ModelBuilder. The injected IUserProvider is the only state kept
 * between saves; StampAuditFields reads it and the change tracker just before each base save.
 */
using Galvinia.TraceNetCloud.Core.Interface;
using Microsoft.EntityFrameworkCore;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Galvinia.TraceNetCloud.Data.EntityFramework.Entities;
using Galvinia.TraceNetCloud.Data.EntityFramework.Interfaces;

namespace Galvinia.TraceNetCloud.Data.EntityFramework
{
    public class EFContext : DbContext
    {
        /// <summary>
        /// Read only by StampAuditFields, which asks it for the user name once for each added or
        /// modified audit-tracked entity.
        /// </summary>
        private readonly IUserProvider _userProvider;

        /// <summary>
        /// The options supply the provider and connection. If userProvider is null, any save that
        /// has an added or modified ITrackCreated or ITrackUpdated entity throws when stamping.
        /// </summary>
        public EFContext(DbContextOptions dbContextOptions, IUserProvider userProvider) : base(dbContextOptions)
        {
            _userProvider = userProvider;
        }

        /// <summary>
        /// Left empty, so all configuration comes from the options passed to the constructor.
        /// </summary>
        protected override void OnConfiguring(DbContextOptionsBuilder dbContextOptionsBuilder)
        {
        }

        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            // Each Entity<T> call adds to the configuration of the same entity type rather than
            // replacing it. So LocationEF's table name and its unique index below, and the later
            // ToTable calls that add triggers, all end up on one mapping.
            modelBuilder.Entity<AlarmEF>(e => { e.ToTable("Alarm"); });
            modelBuilder.Entity<LiveAlarmEF>(e => { e.ToTable("LiveAlarm"); });
            modelBuilder.Entity<SystemAlertEF>(e => { e.ToTable("SystemAlert"); });
            modelBuilder.Entity<LiveSystemAlertEF>(e => { e.ToTable("LiveSystemAlert"); });
            modelBuilder.Entity<CircuitEF>(e => { e.ToTable("Circuit"); });
            modelBuilder.Entity<ControllerEF>(e => { e.ToTable("Controller"); });
            modelBuilder.Entity<DeviceSettingEF>(e => { e.ToTable("DeviceSetting"); });
            modelBuilder.Entity<MessageEF>(e => { e.ToTable("Message"); });
            modelBuilder.Entity<NetworkDeviceEF>(e => { e.ToTable("NetworkDevice"); });
            modelBuilder.Entity<PanelEF>(e => { e.ToTable("Panel"); });
            modelBuilder.Entity<ReadingEF>(e => { e.ToTable("Reading"); });
            modelBuilder.Entity<ReadingHistoryEF>(e => { e.ToTable("ReadingHistory"); });
            modelBuilder.Entity<LiveReadingEF>(e => { e.ToTable("LiveReading"); });
            modelBuilder.Entity<SensorEF>(e => { e.ToTable("Sensor"); });
            modelBuilder.Entity<DTMEF>(e => { e.ToTable("DTM"); });
            modelBuilder.Entity<DeviceSensorMappingEF>(e => { e.ToTable("DeviceSensorMapping"); });
            modelBuilder.Entity<DeviceEF>(e => { e.ToTable("Device"); });
            modelBuilder.Entity<NotesEF>(e => { e.ToTable("Notes"); });
            modelBuilder.Entity<IsoEF>(e => { e.ToTable("Iso"); });
            modelBuilder.Entity<SystemSnapshotEF>(e => { e.ToTable("SystemSnapshot"); }); 
            modelBuilder.Entity<DeviceStatusEF>(e => { e.ToTable("DeviceStatus"); });
                      
            modelBuilder.Entity<LocationEF>(e => { e.ToTable("Location"); });
            // Unique, so saving a second location with an existing Name fails in the database with
            // a DbUpdateException.
            modelBuilder.Entity<LocationEF>(e => { e.HasIndex(o => o.Name).IsUnique(true); }); // Indexing Name
            
            modelBuilder.Entity<ProcessTagEF>(e => { e.ToTable("ProcessTag"); });
            // Same rule as Location: two process tags cannot share a Name.
            modelBuilder.Entity<ProcessTagEF>(e => { e.HasIndex(o => o.Name).IsUnique(true); }); // Indexing Name


            // EF Core's key convention looks for Id or <type name>Id, which here would be
            // NetworkDeviceEFId. These key names don't match that pattern, so each must be
            // declared.
            modelBuilder.Entity<NetworkDeviceEF>().HasKey(k => k.NetworkDeviceId);
                      
            modelBuilder.Entity<CircuitEF>().HasKey(k => k.CircuitId);
            modelBuilder.Entity<ControllerEF>().HasKey(k => k.ControllerId);
            modelBuilder.Entity<SensorEF>().HasKey(k => k.SensorId);            
            modelBuilder.Entity<LiveReadingEF>().HasKey(k => k.LiveReadingId);            
            modelBuilder.Entity<LiveAlarmEF>().HasKey(k => k.LiveAlarmId);
            modelBuilder.Entity<LiveSystemAlertEF>().HasKey(k => k.LiveSystemAlertId);
            modelBuilder.Entity<SystemAlertEF>().HasKey(k => k.SystemAlertId);

            // SnapshotId would not be found by convention for SystemSnapshotEF, so this HasKey
            // call is what gives the table its key.
            modelBuilder.Entity<SystemSnapshotEF>().HasKey(k => k.SnapshotId);

            modelBuilder.Entity<ControllerEF>().HasMany(i => i.Circuits).WithOne(j => j.Controller);
            // Both ends of the Controller–Circuits relationship describe one foreign key.
            // IsRequired makes a circuit's controller mandatory, and required keys default to
            // cascade delete. The loop below then turns that into Restrict, so deleting a
            // controller that still has circuits is refused.
            modelBuilder.Entity<CircuitEF>().HasOne(i => i.Controller).WithMany(j => j.Circuits).IsRequired(true);
            // Configured from one side only, so LocationEF gets no collection of network devices.
            modelBuilder.Entity<NetworkDeviceEF>().HasOne(i => i.Location);

            modelBuilder.Entity<PanelEF>().HasOne(i => i.NetworkDevice);
            modelBuilder.Entity<GenesisPanelEF>().HasOne(i => i.NetworkDevice);
            modelBuilder.Entity<GenesisPanel485EF>().HasOne(i => i.NetworkDevice);
            modelBuilder.Entity<ControllerEF>().HasOne(i => i.NetworkDevice);
            modelBuilder.Entity<ControllerEF>().HasOne(i => i.Panel).WithMany(j => j.Controllers);
            modelBuilder.Entity<CircuitEF>().HasOne(i => i.Controller).WithMany(j => j.Circuits);

            modelBuilder.Entity<CircuitEF>().HasOne(i => i.ProcessTag);
            modelBuilder.Entity<CircuitEF>().HasOne(i => i.Controller).WithMany(j => j.Circuits);

            modelBuilder.Entity<CircuitEF>().HasOne(i => i.ProcessTag);

            //Creating Index
            modelBuilder.Entity<AlarmEF>().HasIndex(k => k.AlarmState).HasDatabaseName("IX_Alarm_AlarmState");
            // The explicit database names fix what migrations call these non-unique indexes
            // instead of using EF's generated names.
            modelBuilder.Entity<AlarmEF>().HasIndex(k => k.AlarmType).HasDatabaseName("IX_Alarm_AlarmType");
            modelBuilder.Entity<AlarmEF>().HasIndex(k => k.ExternalId).HasDatabaseName("IX_Alarm_ExternalId");

            modelBuilder.Entity<DeviceSettingEF>().HasIndex(k => k.DeviceId).HasDatabaseName("IX_DeviceSetting_DeviceId");
            modelBuilder.Entity<DeviceSettingEF>().HasIndex(k => k.StartDate).HasDatabaseName("IX_DeviceSetting_StartDate");
            modelBuilder.Entity<DeviceSettingEF>().HasIndex(k => k.EndDate).HasDatabaseName("IX_DeviceSetting_EndDate");

            modelBuilder.Entity<CircuitEF>().HasIndex(k => k.CircuitName).HasDatabaseName("IX_Circuit_Name");
            modelBuilder.Entity<CircuitEF>().HasIndex(k => k.ControllerId).HasDatabaseName("IX_Circuit_ControllerId");

            modelBuilder.Entity<ControllerEF>().HasIndex(k => k.Name).HasDatabaseName("IX_Controller_Name");
            modelBuilder.Entity<ControllerEF>().HasIndex(k => k.NetworkDeviceId).HasDatabaseName("IX_Controller_NetworkDeviceId");
            modelBuilder.Entity<ControllerEF>().HasIndex(k => k.PanelId).HasDatabaseName("IX_Controller_PanelId");

            modelBuilder.Entity<DeviceEF>().HasIndex(k => k.DeviceId).HasDatabaseName("IX_Device_DeviceId");
            modelBuilder.Entity<DeviceEF>().HasIndex(k => k.ExternalId).HasDatabaseName("IX_Device_ExternalId");

            modelBuilder.Entity<DeviceSensorMappingEF>().HasIndex(k => k.DeviceId).HasDatabaseName("IX_DeviceSensorMapping_DeviceId");
            modelBuilder.Entity<DeviceSensorMappingEF>().HasIndex(k => k.SensorId).HasDatabaseName("IX_DeviceSensorMapping_SensorId");

            // FirmwareInfoEF and FirmwareUpdateProgressEF get no ToTable call, so their tables
            // take the names of their DbSet properties.
            modelBuilder.Entity<FirmwareInfoEF>().HasIndex(k => k.FirmwareInfoId).HasDatabaseName("IX_FirmwareInfo_FirmwareInfoId");
            modelBuilder.Entity<FirmwareInfoEF>().HasIndex(k => k.FileName).HasDatabaseName("IX_FirmwareInfo_FileName");

            modelBuilder.Entity<FirmwareUpdateProgressEF>().HasIndex(k => k.DeviceId).HasDatabaseName("IX_FirmwareUpdateProgress_DeviceId");
            modelBuilder.Entity<FirmwareUpdateProgressEF>().HasIndex(k => k.FirmwareInfoId).HasDatabaseName("IX_FirmwareUpdateProgress_FirmwareInfoId");
            modelBuilder.Entity<FirmwareUpdateProgressEF>().HasIndex(k => k.VersionNumber).HasDatabaseName("IX_FirmwareUpdateProgress_VersionNumber");

            // Composite key order matters. Seeks work for filters on ExternalId, then ReadingType,
            // DeviceIndex and OccurredAt in turn; a filter on OccurredAt alone cannot use it for a
            // seek. ReadingValue and Unit are stored as SQL Server INCLUDE columns, so such
            // queries can read them from the index without touching the table.
            modelBuilder.Entity<ReadingHistoryEF>().HasIndex(k => new { k.ExternalId, k.ReadingType, k.DeviceIndex, k.OccurredAt }).IncludeProperties(i => new { i.ReadingValue, i.Unit }).HasDatabaseName("IX_ReadingHistory_ExternalId_ReadingType_DeviceIndex_OccurredAt");

            modelBuilder.Entity<NotesEF>().HasIndex(k => k.DeviceId).HasDatabaseName("IX_Notes_DeviceId");
            
            modelBuilder.Entity<IsoEF>().HasIndex(k => k.DeviceId).HasDatabaseName("IX_Iso_DeviceId");

            // HasTrigger only tells EF Core that the table has this trigger, so SQL Server saves
            // avoid the OUTPUT clause that fails on tables with triggers. The trigger itself lives
            // in the database.
            modelBuilder.Entity<DeviceSettingEF>(e => { e.ToTable("DeviceSetting", tb => tb.HasTrigger("CheckDeviceSettingUniqueCondition")); });
            modelBuilder.Entity<CircuitEF>(e => { e.ToTable("Circuit", tb => tb.HasTrigger("circuit_alarm_report_onCircuitTableNameUpdate")); });
            modelBuilder.Entity<DeviceEF>(e => { e.ToTable("Device", tb => tb.HasTrigger("circuit_alarm_report_onDeviceTableUpdate")); });
            modelBuilder.Entity<LiveAlarmEF>(e => { e.ToTable("LiveAlarm", tb => tb.HasTrigger("circuit_alarm_report_onInsert")); });
            // A second HasTrigger on LiveAlarm adds to the first, so both triggers are declared.
            modelBuilder.Entity<LiveAlarmEF>(e => { e.ToTable("LiveAlarm", tb => tb.HasTrigger("circuit_alarm_report_onUpdate")); });

            // Set all cascading entity relationships to Restrict ( mssql doesnt like cascades! )
            foreach (var relationship in modelBuilder.Model.GetEntityTypes().SelectMany(t => t.GetForeignKeys()).Where(f => !f.IsOwnership && f.DeleteBehavior == DeleteBehavior.Cascade))
                relationship.DeleteBehavior = DeleteBehavior.Restrict;


            //Enable Discriminator
            modelBuilder.Entity<CircuitEF>().HasDiscriminator<string>("Discriminator").HasValue<CircuitEF>("Circuit");

            // All the listed panel types share the Panel table, and the string Discriminator
            // column picks the CLR type on read. For example, a row holding "NGC40Panel" is
            // materialized as NGC40PanelEF, and saving an RtdPodEF writes "RtdPod".
            modelBuilder.Entity<PanelEF>().HasDiscriminator<string>("Discriminator")
                .HasValue<PanelEF>("Panel")
                .HasValue<GenesisPanelEF>("GenesisPanel")
                .HasValue<GenesisDuoPanelEF>("GenesisDuoPanel")
                .HasValue<NVentPanelEF>("NVentPanel")
                .HasValue<NGC30PanelEF>("NGC30Panel")
                .HasValue<NGC40PanelEF>("NGC40Panel")
                .HasValue<AccutronPanelEF>("AccutronPanel")
                .HasValue<SteamPanelEF>("SteamPanel")
                .HasValue<RtdPodEF>("RtdPod");

            // Called last, after all the configuration above has been applied.
            base.OnModelCreating(modelBuilder);
        }

       
        /// <summary>
        /// Besides exposing queries, these properties let EF discover entity types and give default
        /// table names where no ToTable is set.
        /// </summary>
        public virtual DbSet<AlarmEF> Alarm { get; set; }        
        public virtual DbSet<LiveAlarmEF> LiveAlarm { get; set; }
        public virtual DbSet<SystemAlertEF> SystemAlert { get; set; }
        public virtual DbSet<LiveSystemAlertEF> LiveSystemAlert { get; set; }

        public virtual DbSet<CircuitEF> Circuit { get; set; }        
        public virtual DbSet<ControllerEF> Controller { get; set; }        
        public virtual DbSet<DeviceSettingEF> DeviceSetting { get; set; }        
        /// <summary>
        /// Queries here read the Panel table, filtered to rows whose discriminator maps to
        /// GenesisPanelEF or a type derived from it.
        /// </summary>
        public virtual DbSet<GenesisPanelEF> GenesisPanel { get; set; }       
        public virtual DbSet<MessageEF> Message { get; set; }        
        public virtual DbSet<NetworkDeviceEF> NetworkDevice { get; set; }        
        public virtual DbSet<PanelEF> Panel { get; set; }        
        public virtual DbSet<ReadingEF> Reading { get; set; }        
        public virtual DbSet<ReadingHistoryEF> ReadingHistory { get; set; }        
        public virtual DbSet<LiveReadingEF> LiveReading { get; set; }        
        public virtual DbSet<SensorEF> Sensor { get; set; }        
        public virtual DbSet<DeviceEF> Device { get; set; }
        public virtual DbSet<FirmwareInfoEF> FirmwareInfo { get; set; }
        public virtual DbSet<FirmwareUpdateProgressEF> FirmwareUpdateProgress { get; set; }
        
        public virtual DbSet<LocationEF> Location { get; set; }

        public virtual DbSet<ProcessTagEF> ProcessTag { get; set; }
        public virtual DbSet<NotesEF> Notes { get; set; }

        /// <summary>
        /// The property is named Isos, but the explicit ToTable("Iso") above keeps the table name
        /// Iso.
        /// </summary>
        public virtual DbSet<IsoEF> Isos { get; set; }

        public virtual DbSet<DTMEF> DTMs { get; set; }

        public virtual DbSet<DeviceSensorMappingEF> DeviceSensorMapping { get; set; }

        public virtual DbSet<SystemSnapshotEF> SystemSnapshot { get; set; }

        public virtual DbSet<DeviceStatusEF> DeviceStatus { get; set; }

        /// <summary>
        /// This SaveChanges overload and the async save overload below stamp the audit fields
        /// before saving.
        /// </summary>
        public override int SaveChanges()
        {
            // Stamping runs before the base save so the audit values go out in the same INSERT or
            // UPDATE statements.
            StampAuditFields();
            return base.SaveChanges();
        }

        /// <summary>
        /// SaveChangesAsync(CancellationToken) reaches this overload with acceptAllChangesOnSuccess
        /// set to true, so it stamps as well.
        /// </summary>
        public override Task<int> SaveChangesAsync(bool acceptAllChangesOnSuccess, CancellationToken cancellationToken = default)
        {
            StampAuditFields();
            return base.SaveChangesAsync(acceptAllChangesOnSuccess, cancellationToken);
        }

        private void StampAuditFields()
        {
            // One timestamp is taken per save. Every entity in the batch shares it, and a new
            // entity that implements both interfaces gets equal CreatedDate and LastUpdatedDate.
            DateTimeOffset utcNow = DateTimeOffset.UtcNow;

            // Entries<ITrackCreated> yields only tracked entities that implement the interface.
            // Only Added ones are stamped, so created fields are set on insert and never
            // overwritten later.
            foreach (var entity in ChangeTracker.Entries<ITrackCreated>().Where(s => s.State == EntityState.Added).Select(e => e.Entity))
            {
                entity.CreatedBy = _userProvider.GetUserName();
                entity.CreatedDate = utcNow;
            }

            // Added entries are included too, so a new row gets LastUpdated fields as well.
            // Unchanged and Deleted entries are left alone.
            foreach (var entity in ChangeTracker.Entries<ITrackUpdated>().Where(s => s.State == EntityState.Modified || s.State == EntityState.Added).Select(e => e.Entity))
            {
                entity.LastUpdatedBy = _userProvider.GetUserName();
                entity.LastUpdatedDate = utcNow;
            }
        }
    }
}
