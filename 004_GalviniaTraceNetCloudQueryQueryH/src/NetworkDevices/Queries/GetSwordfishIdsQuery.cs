/*
 * Marker query with no fields; its handler ignores it and runs fixed SQL.
 */
using Galvinia.TraceNetCloud.Core.Cqrs;

namespace Galvinia.TraceNetCloud.Query.QueryHandlers.NetworkDevices.Queries
{
    public class GetSwordfishIdsQuery : IQuery
    {
    }
}
