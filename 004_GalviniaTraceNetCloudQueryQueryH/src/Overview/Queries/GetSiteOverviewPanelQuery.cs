/*
 * Record query naming one panel; record equality compares PanelId.
 */
using Galvinia.TraceNetCloud.Core.Cqrs;

namespace Galvinia.TraceNetCloud.Query.QueryHandlers.Overview.Queries
{
    public record GetSiteOverviewPanelQuery(Guid PanelId) : IQuery
    {
    }
}
