/*
 * Query record that carries one optional Dtm id, which may be null.
 */
using Galvinia.TraceNetCloud.Core.Cqrs;

namespace Galvinia.TraceNetCloud.Query.QueryHandlers.Controllers.Queries
{
    public record GetDtmRtdQuery(Guid? DtmId) : IQuery;
}
