/*
 * Defines the EF Core context for OPC data as three pairs of sets. Each pair couples a history
 * table, which the repositories only add to, with a table of current values. The context also
 * keeps the user provider it is given at construction, and the mapping pins every entity to an
 * explicit table name.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Galvinia.TraceNetCloud.Core.Interface;
using Galvinia.TraceNetCloud.OpcServer.Data.EF.Entities;

namespace Galvinia.TraceNetCloud.OpcServer.Data.EF
{
    public class OpcContext : DbContext
    {
        private readonly IUserProvider _userProvider;
        /// <summary>
        /// Options come from the caller, so the database provider, connection string and timeouts
        /// are decided by whichever factory builds the context.
        /// </summary>
        public OpcContext(DbContextOptions dbContextOptions, IUserProvider userProvider) : base(dbContextOptions)
        {
            _userProvider = userProvider;
        }

        public virtual DbSet<ReadingHistory> ReadingHistorian { get; set; }
        public virtual DbSet<CurrentReading> CurrentReadings { get; set; }
        public virtual DbSet<AlarmEventHistory> AlarmEventHistorian { get; set; }
        public virtual DbSet<CurrentAlarmEvent> CurrentAlarmEvents { get; set; }
        public virtual DbSet<SettingHistory> SettingHistorian { get; set; }
        public virtual DbSet<CurrentSetting> CurrentSettings { get; set; }

        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            // Each ToTable call fixes the table name, so renaming an entity class or a DbSet
            // property does not change the database table it maps to.
            modelBuilder.Entity<ReadingHistory>(e =>
            {
                e.ToTable("ReadingHistorian");
            });
            modelBuilder.Entity<CurrentReading>(e =>
            {
                e.ToTable("CurrentReadings");
            });
            modelBuilder.Entity<AlarmEventHistory>(e =>
            {
                e.ToTable("AlarmEventHistorian");
            });
            modelBuilder.Entity<CurrentAlarmEvent>(e =>
            {
                e.ToTable("CurrentAlarmEvents");
            });
            modelBuilder.Entity<SettingHistory>(e =>
            {
                e.ToTable("SettingHistorian");
            });
            modelBuilder.Entity<CurrentSetting>(e =>
            {
                e.ToTable("CurrentSettings");
            });
        }
    }
}
