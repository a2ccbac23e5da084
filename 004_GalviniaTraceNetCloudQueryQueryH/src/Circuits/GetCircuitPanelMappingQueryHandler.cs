/*
 * Maps each circuit id to the id of the panel it sits on, or to its controller id when the view
 * row has no panel. Each call opens its own connection, reads every row of the view and returns a
 * new dictionary.
 */
using Dapper;
using Microsoft.Data.SqlClient;
using Galvinia.TraceNetCloud.Core.Cqrs;
using Galvinia.TraceNetCloud.Core.Database;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Circuits.Queries;

namespace Galvinia.TraceNetCloud.Query.QueryHandlers.Circuits
{
    public class GetCircuitPanelMappingQueryHandler : IQueryHandler<GetCircuitPanelMappingQuery, Dictionary<Guid, Guid>>
    {
        private IConnectionStringProvider connectionStringProvider;

        public GetCircuitPanelMappingQueryHandler(IConnectionStringProvider connectionStringProvider)
        {
            this.connectionStringProvider = connectionStringProvider;
        }

        /// <summary>
        /// ISNULL puts the controller id in the PanelId column when PanelId is null, so one Guid
        /// can be read per row.
        /// </summary>
        private const string Sql = "SELECT CircuitId, ISNULL(PanelId, ControllerId) AS PanelId FROM dbo.vwCircuitDetails";

        public Dictionary<Guid, Guid> Handle(GetCircuitPanelMappingQuery query)
        {
            // Dapper opens the closed connection itself, and the using declaration disposes it
            // when Handle returns.
            using var connection = new SqlConnection(connectionStringProvider.DecryptedGenesisServerConnectionString);
            // ToDictionary throws on a repeated CircuitId, so each circuit must appear only once
            // in the view.
            return connection.Query<(Guid CircuitId, Guid PanelId)>(Sql)
                .ToList()
                .ToDictionary(item => item.CircuitId, item => item.PanelId);
        }
    }
}
