/*
 * Names the steam traces to load; an empty list means all.
 */
using Galvinia.TraceNetCloud.Core.Cqrs;

namespace Galvinia.TraceNetCloud.Query.QueryHandlers.Controllers.Queries;

public record GetAllSteamTracesQuery(
    List<Guid> SteamTraces) : IQuery;
