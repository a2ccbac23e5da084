using Galvinia.TraceNetCloud.Core.Interface;
using Galvinia.TraceNetCloud.Dalrevik;
using Galvinia.TraceNetCloud.Data.EntityFramework;
using Galvinia.TraceNetCloud.Data.EntityFramework.UnitOfWork.Definitions;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Diagnostics;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;

namespace Galvinia.TraceNetCloud.Tests.Shared;

/// <summary>
/// EFContext over an in-memory SQLite database instead of SQL Server; the database is created when
/// this is built and lives until it is disposed.
/// </summary>
public sealed class SqliteEfDatabase : IDisposable
{
    private readonly SqliteConnection _connection = new("DataSource=:memory:");

    public SqliteEfDatabase()
    {
        _connection.Open();
        using var context = NewContext();
        context.Database.EnsureCreated();
    }

    /// <summary>A factory of contexts on this database, to register as the programs' IEfContextFactory.</summary>
    public IEfContextFactory NewFactory() => new ContextFactory(this);

    public EFContext NewContext() =>
        new SqliteEfContext(new DbContextOptionsBuilder<EFContext>()
                .UseSqlite(_connection)
                .ConfigureWarnings(w => w.Ignore(RelationalEventId.AmbientTransactionWarning))
                .Options,
            new EmbryxUserProvider());

    public void Dispose() => _connection.Dispose();

    private sealed class ContextFactory(SqliteEfDatabase database) : IEfContextFactory
    {
        public EFContext GetContext() => database.NewContext();
    }

    // SQLite cannot join the unit of work's TransactionScope (each SaveChanges commits on its own
    // here), has no nvarchar(max) and cannot compare DateTimeOffset values; this test-only context
    // leaves the column types to SQLite and stores DateTimeOffset as sortable numbers.
    private sealed class SqliteEfContext(DbContextOptions options, IUserProvider userProvider) : EFContext(options, userProvider)
    {
        protected override void ConfigureConventions(ModelConfigurationBuilder configurationBuilder)
        {
            configurationBuilder.Properties<DateTimeOffset>().HaveConversion<DateTimeOffsetToBinaryConverter>();
        }

        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            base.OnModelCreating(modelBuilder);
            foreach (var property in modelBuilder.Model.GetEntityTypes().SelectMany(t => t.GetProperties()))
            {
                property.SetColumnType(null);
            }
        }
    }
}
