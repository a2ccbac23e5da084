namespace Galvinia.TraceNetCloud.Core.Cqrs;

/// <summary>
/// Marker for the queries that IQueryHandler and IQueryHandlerAsync accept.
/// </summary>
public interface IQuery
{
}
