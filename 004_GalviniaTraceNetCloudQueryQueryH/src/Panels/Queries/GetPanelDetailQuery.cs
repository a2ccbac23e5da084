/*
 * Query object whose only state is the PanelId given to its constructor; the Id is read-only
 * afterwards, and no check here rejects an empty Guid.
 */
using System;
using Dapper;
using Galvinia.TraceNetCloud.Core.Cqrs;
using Galvinia.TraceNetCloud.Core.Database;
using Galvinia.TraceNetCloud.Domain.Entities;
using Microsoft.Data.SqlClient;
using Galvinia.TraceNetCloud.Query.Services;

namespace Galvinia.TraceNetCloud.Query.QueryHandlers.Panels.Queries
{
    public class GetPanelDetailQuery : IQuery
    {
        public GetPanelDetailQuery(Guid panelId)
        {
            PanelId = panelId;
        }

        public Guid PanelId { get; }
    }
}
