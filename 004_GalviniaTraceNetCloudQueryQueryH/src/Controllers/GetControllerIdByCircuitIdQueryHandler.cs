/*
 * Finds the controller for a current device id: a circuit resolves to the controller that owns it,
 * and a controller resolves to itself.
 */
using Dapper;
using Galvinia.TraceNetCloud.Core.Cqrs;
using Galvinia.TraceNetCloud.Core.Database;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Controllers.Queries;
using Microsoft.Data.SqlClient;

namespace Galvinia.TraceNetCloud.Query.QueryHandlers.Controllers;

public class GetControllerIdByCircuitIdQueryHandler : IQueryHandler<GetControllerIdByCircuitIdQuery, Guid>
{
    private readonly IConnectionStringProvider _connectionStringProvider;

    public GetControllerIdByCircuitIdQueryHandler(IConnectionStringProvider connectionStringProvider)
	{
        _connectionStringProvider = connectionStringProvider;
    }

    /// <summary>
    /// ISNULL prefers the circuit's ControllerId and falls back to the controller's own id when the
    /// device is not a circuit.
    /// </summary>
    private const string SettingsQuery = @"
SELECT ISNULL(circuit.ControllerId, controller.ControllerId) AS ControllerId
FROM
	dbo.Device device
	LEFT JOIN dbo.Circuit circuit ON circuit.CircuitId = device.DeviceId
	LEFT JOIN dbo.Controller controller ON controller.ControllerId = device.DeviceId
WHERE
	device.DeviceId = @circuitId
    AND device.EndDate IS NULL
";

    public Guid Handle(GetControllerIdByCircuitIdQuery query)
    {
        using var connection = new SqlConnection(_connectionStringProvider.DecryptedGenesisServerConnectionString);
        
        // SingleOrDefault returns Guid.Empty when no current device matches, and it throws when
        // more than one row comes back.
        var controllerId = connection.Query<Guid>(SettingsQuery, query).SingleOrDefault();

        return controllerId;
    }
}
