/*
 * Declares an empty, parameterless query object requesting active alarms via IQuery.
 */
using Galvinia.TraceNetCloud.Core.Cqrs;

namespace Galvinia.TraceNetCloud.Query.QueryHandlers.ActiveAlarms.Queries
{
    public class GetActiveAlarmsQuery : IQuery { }
}
