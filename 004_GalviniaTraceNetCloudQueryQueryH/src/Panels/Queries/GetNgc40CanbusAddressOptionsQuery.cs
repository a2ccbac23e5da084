/*
 * Query object naming one panel through PanelId, which is fixed at construction and has no setter,
 * so asking about another panel needs a new instance.
 */
using System;
using Dapper;
using Galvinia.TraceNetCloud.Core.Cqrs;
using Galvinia.TraceNetCloud.Core.Database;
using Microsoft.Data.SqlClient;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Panels.Models;

namespace Galvinia.TraceNetCloud.Query.QueryHandlers.Panels.Queries
{
    public class GetNgc40CanbusAddressOptionsQuery : IQuery
    {
        public GetNgc40CanbusAddressOptionsQuery(Guid panelId)
        {
            PanelId = panelId;
        }

        public Guid PanelId { get; }
    }
}
