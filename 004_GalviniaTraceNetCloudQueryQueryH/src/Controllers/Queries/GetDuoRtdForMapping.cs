/*
 * Query record that carries a list of Duo ids.
 */
using Galvinia.TraceNetCloud.Core.Cqrs;

namespace Galvinia.TraceNetCloud.Query.QueryHandlers.Controllers.Queries
{
    public record GetDuoRtdForMapping(List<Guid> Duos) : IQuery;
}
