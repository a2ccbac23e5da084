/*
 * Checks that GetActiveAlarmsQueryHandler lets a database that cannot be reached escape as an
 * exception rather than answer with an empty alarm list.
 */
using Galvinia.TraceNetCloud.Query.QueryHandlers.ActiveAlarms;
using Galvinia.TraceNetCloud.Query.QueryHandlers.ActiveAlarms.Queries;
using Galvinia.TraceNetCloud.Tests.Shared;
using Xunit;

namespace Galvinia.TraceNetCloud.Tests.Query;

public class GetActiveAlarmsQueryHandlerTests
{
    [Fact]
    public void An_unreachable_database_fails_the_query_instead_of_reporting_no_alarms()
    {
        var handler = new GetActiveAlarmsQueryHandler(new UnreachableDatabase(), null!);

        // ThrowsAny accepts any exception type, derived ones included.
        Assert.ThrowsAny<Exception>(() => handler.Handle(new GetActiveAlarmsQuery()));
    }
}
