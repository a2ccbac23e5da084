using Galvinia.TraceNetCloud.Core.Cqrs;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Circuits.Queries;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Circuits.Views;

namespace Galvinia.TraceNetCloud.Query.QueryHandlers.Circuits
{
    public partial class GetCircuitDetailQueryHandler : IQueryHandler<GetCircuitDetailQuery, CircuitDetailView>
    {
    }
}
