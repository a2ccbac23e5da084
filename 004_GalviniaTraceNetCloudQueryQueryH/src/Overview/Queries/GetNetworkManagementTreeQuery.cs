/*
 * Parameterless record query; as a record, any two instances compare equal.
 */
using Galvinia.TraceNetCloud.Core.Cqrs;

namespace Galvinia.TraceNetCloud.Query.QueryHandlers.Overview.Queries
{
    public record GetNetworkManagementTreeQuery : IQuery
    {
    }
}
