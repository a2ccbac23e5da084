using Microsoft.Data.SqlClient;
using Dapper;

namespace Galvinia.TraceNetCloud.Core.Database;

public class DapperQueryRunner : IQueryRunner
{
  private readonly IConnectionStringProvider _connectionStringProvider;

  public DapperQueryRunner(IConnectionStringProvider connectionStringProvider)
  {
    _connectionStringProvider = connectionStringProvider;
  }

  /// <summary>
  /// Errors are passed on to the caller.
  /// </summary>
  public void ExecuteQuery(string queryText, object? param = null, string? connectionString = null)
  {
    // Without an explicit connection string the Genesis server database is used.
    using var conn = new SqlConnection(connectionString ?? _connectionStringProvider.DecryptedGenesisServerConnectionString);
    conn.Query(queryText, param);
  }

  /// <summary>
  /// Any error, including a bad connection, is passed on to the caller.
  /// </summary>
  public List<T> Query<T>(string queryText, object? param = null, string? connectionString = null)
  {
    using var conn = new SqlConnection(connectionString ?? _connectionStringProvider.DecryptedGenesisServerConnectionString);
    return conn.Query<T>(queryText, param).ToList();
  }
}
