/*
 * Immutable query object carrying a single panel Id, set only in the constructor; it does no
 * validation, so Guid.Empty is passed on unchanged.
 */
using System;
using Dapper;
using Galvinia.TraceNetCloud.Core.Cqrs;
using Galvinia.TraceNetCloud.Core.Database;
using Galvinia.TraceNetCloud.Domain.Entities;
using Microsoft.Data.SqlClient;

namespace Galvinia.TraceNetCloud.Query.QueryHandlers.Panels.Queries
{
    public class GetAvailableNgc40CanbusAddressesQuery : IQuery
    {
        public GetAvailableNgc40CanbusAddressesQuery(Guid panelId)
        {
            PanelId = panelId;
        }

        public Guid PanelId { get; }
    }
}
