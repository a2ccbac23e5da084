/*
 * Query that selects one Iso row by its IsoId.
 */
using Galvinia.TraceNetCloud.Core.Cqrs;

namespace Galvinia.TraceNetCloud.Query.QueryHandlers.Isos.Queries
{
    public class GetIsoDetailQuery : IQuery
    {
        public long IsoId { get; set; }
    }
}
