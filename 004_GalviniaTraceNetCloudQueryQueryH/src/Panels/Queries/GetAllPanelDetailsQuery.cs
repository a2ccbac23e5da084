/*
 * Parameterless query object with no filter or state: every instance is the same request, for the
 * details of all panels.
 */
using Dapper;
using Galvinia.TraceNetCloud.Core.Cqrs;
using Galvinia.TraceNetCloud.Core.Database;
using Galvinia.TraceNetCloud.Domain.Entities;
using Microsoft.Data.SqlClient;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;

namespace Galvinia.TraceNetCloud.Query.QueryHandlers.Panels.Queries
{
    public class GetAllPanelDetailsQuery : IQuery
    {
        public GetAllPanelDetailsQuery()
        {
        }
    }
}
