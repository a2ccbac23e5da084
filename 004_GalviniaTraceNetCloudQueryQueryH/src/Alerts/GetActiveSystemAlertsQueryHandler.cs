/*
 * Returns every system alert whose stored state is 'Active', wrapped in a view. Each call opens
 * its own connection and reads all matching rows before returning.
 */
using Dapper;
using Microsoft.Data.SqlClient;
using Galvinia.TraceNetCloud.Core.Cqrs;
using Galvinia.TraceNetCloud.Core.Database;
using Galvinia.TraceNetCloud.Core.Enumerations.SystemAlerts;
using Galvinia.TraceNetCloud.Query.QueryHandlers.ActiveAlarms.Queries;
using Galvinia.TraceNetCloud.Query.QueryHandlers.ActiveAlarms.Views;

namespace Galvinia.TraceNetCloud.Query.QueryHandlers.Alerts;

public class GetActiveSystemAlertsQueryHandler
    : IQueryHandler<GetActiveSystemAlertQuery, ActiveSystemAlertView>
{
    private readonly IConnectionStringProvider _connectionStringProvider;

    /// <summary>
    /// SELECT * relies on Dapper mapping columns to ActiveSystemAlertViewItem properties by name.
    /// Columns with no matching property are ignored, and computed display properties are never
    /// filled from the database.
    /// </summary>
    private const string _sql = @"SELECT * FROM dbo.LiveSystemAlert WHERE SystemAlertState = 'Active'";

    public GetActiveSystemAlertsQueryHandler(IConnectionStringProvider connectionStringProvider)
    {
        _connectionStringProvider = connectionStringProvider;
    }

    public ActiveSystemAlertView Handle(GetActiveSystemAlertQuery query)
    {
        using var connection = new SqlConnection(_connectionStringProvider.DecryptedGenesisServerConnectionString);
        // ToList materializes the rows before the connection is disposed at the end of the method.
        var results = connection.Query<Model.ActiveSystemAlertViewItem>(_sql).ToList();

        return new ActiveSystemAlertView {
            ActiveAlerts = results
        };
    }
}
