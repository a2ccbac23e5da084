/*
 * Empty marker query; the site overview handler reads none of it.
 */
using Galvinia.TraceNetCloud.Core.Cqrs;

namespace Galvinia.TraceNetCloud.Query.QueryHandlers.Overview.Queries
{
    public class GetSiteOverviewQuery : IQuery
    {
    }
}
