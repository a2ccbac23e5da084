/*
 * Carries the identifier of the single circuit whose detail view a query handler should return.
 */
using Galvinia.TraceNetCloud.Core.Cqrs;

namespace Galvinia.TraceNetCloud.Query.QueryHandlers.Circuits.Queries;

public class GetCircuitDetailQuery: IQuery
{
    public GetCircuitDetailQuery(Guid circuitId)
    {
        CircuitId = circuitId;
    }

    public Guid CircuitId { get; }
}
