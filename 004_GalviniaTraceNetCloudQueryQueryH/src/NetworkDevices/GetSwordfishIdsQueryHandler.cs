/*
 * Returns the ids of all Device rows whose type is the literal 'Swordfish' and whose EndDate is
 * null. It reads them with Dapper over a new SQL Server connection on each call. The query object
 * carries no filter, so every call runs the same fixed SQL.
 */
using Dapper;
using Microsoft.Data.SqlClient;
using Galvinia.TraceNetCloud.Core.Cqrs;
using Galvinia.TraceNetCloud.Core.Database;
using Galvinia.TraceNetCloud.Query.QueryHandlers.NetworkDevices.Queries;


namespace Galvinia.TraceNetCloud.Query.QueryHandlers.NetworkDevices
{
	public class GetSwordfishIdsQueryHandler :
		IQueryHandler<GetSwordfishIdsQuery, List<Guid>>
	{
        private readonly IConnectionStringProvider _connectionStringProvider;

        private static string _sql = @"SELECT DeviceId FROM dbo.Device WHERE DeviceType = 'Swordfish' AND EndDate IS NULL";

        public GetSwordfishIdsQueryHandler(IConnectionStringProvider connectionStringProvider)
		{
            _connectionStringProvider = connectionStringProvider;
        }

        public List<Guid> Handle(GetSwordfishIdsQuery query)
        {
            using var connection = new SqlConnection(_connectionStringProvider.DecryptedGenesisServerConnectionString);

            // Dapper's default Query buffers every row, so a table with no match gives an empty
            // list, not null.
            var devices = connection.Query<Guid>(_sql);

            return devices.ToList();
        }
    }
}
