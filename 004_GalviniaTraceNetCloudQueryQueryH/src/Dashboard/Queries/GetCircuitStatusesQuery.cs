/*
 * Query that asks for the circuit status list, with an optional panel id that defaults to null.
 */
using System;

using Galvinia.TraceNetCloud.Core.Cqrs;

namespace Galvinia.TraceNetCloud.Query.QueryHandlers.Dashboard.Queries
{
    public class GetCircuitStatusesQuery : IQuery
    {
        public GetCircuitStatusesQuery(Guid? panelId = null)
        {
            PanelId = panelId;
        }

        public Guid? PanelId { get; }
    }
}
