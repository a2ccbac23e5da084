/*
 * Query record that carries a list of controller ids and a device type.
 */
using Galvinia.TraceNetCloud.Core.Cqrs;

namespace Galvinia.TraceNetCloud.Query.QueryHandlers.Controllers.Queries
{   
    public record GetDeviceMappingQuery(List<Guid> Controllers, string DeviceType) : IQuery;
}
