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
  /// Errors are swallowed, so a failed statement is indistinguishable from success.
  /// </summary>
  public void ExecuteQuery(string queryText, object? param = null, string? connectionString = null)
  {
    try
    {
      // Without an explicit connection string the Genesis server database is used.
      using var conn = new SqlConnection(connectionString ?? _connectionStringProvider.DecryptedGenesisServerConnectionString);
      conn.Query(queryText, param);
    }
    catch (Exception)
    {
      // Swallow errors for now
    }
  }

  /// <summary>
  /// Any error, including a bad connection, returns an empty list just like a query with no rows.
  /// </summary>
  public List<T> Query<T>(string queryText, object? param = null, string? connectionString = null)
  {
    try
    {
      using var conn = new SqlConnection(connectionString ?? _connectionStringProvider.DecryptedGenesisServerConnectionString);
      return conn.Query<T>(queryText, param).ToList();
    }
    catch (Exception)
    {
      // Swallow errors for now
    }

    return new List<T>();
  }
}
