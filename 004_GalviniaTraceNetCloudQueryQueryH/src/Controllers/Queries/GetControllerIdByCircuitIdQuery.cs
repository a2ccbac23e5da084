/*
 * Carries one circuit id as a query object; the id is set only through the constructor.
 */
using Galvinia.TraceNetCloud.Core.Cqrs;

namespace Galvinia.TraceNetCloud.Query.QueryHandlers.Controllers.Queries
{
    public class GetControllerIdByCircuitIdQuery : IQuery
    {
        public GetControllerIdByCircuitIdQuery(Guid circuitId)
        {
            this.CircuitId = circuitId;
        }

        public Guid CircuitId { get; }
    }
}
