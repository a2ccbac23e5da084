using Galvinia.TraceNetCloud.OpcServer.Data.EF;
using Galvinia.TraceNetCloud.OpcServer.Data.EF.UnitOfWork.Definitions;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Diagnostics;

namespace Galvinia.TraceNetCloud.Tests.OpcData;

/// <summary>
/// The OPC tables of OpcContext in an in-memory SQLite database that lives as long as this object,
/// and an IOpcContextFactory that builds OpcContext on it in place of SQL Server.
/// </summary>
internal sealed class SqliteOpcDatabase : IDisposable
{
    private readonly SqliteConnection _connection = new("DataSource=:memory:");

    public SqliteOpcDatabase()
    {
        _connection.Open();
        using var context = NewContext();
        context.Database.EnsureCreated();
    }

    /// <summary>
    /// Not disposable, so a DI scope that resolves it does not close the database.
    /// </summary>
    public IOpcContextFactory ContextFactory => new Factory(this);

    // SQLite cannot join the unit of work's TransactionScope; EF Core would refuse the ambient
    // transaction, so here each SaveChanges commits on its own.
    public OpcContext NewContext() =>
        new(new DbContextOptionsBuilder<OpcContext>()
                .UseSqlite(_connection)
                .ConfigureWarnings(w => w.Ignore(RelationalEventId.AmbientTransactionWarning))
                .Options,
            new GenesisOpcServerUserProvider());

    public void Dispose() => _connection.Dispose();

    private sealed class Factory(SqliteOpcDatabase database) : IOpcContextFactory
    {
        public OpcContext GetContext() => database.NewContext();
    }
}
