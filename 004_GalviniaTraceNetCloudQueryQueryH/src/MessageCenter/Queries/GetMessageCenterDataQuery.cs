/*
 * Carries the time the user last read the message center; alarms updated after it count as new.
 */
using System;
using Galvinia.TraceNetCloud.Core.Cqrs;

namespace Galvinia.TraceNetCloud.Query.QueryHandlers.MessageCenter.Queries;

public class GetMessageCenterDataQuery(in DateTimeOffset lastRead) : IQuery
{
    public DateTimeOffset LastRead { get; } = lastRead;
}
