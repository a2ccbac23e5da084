/*
 * Parameterless query asking for the mapping between circuits and panels.
 */
using Galvinia.TraceNetCloud.Core.Cqrs;

namespace Galvinia.TraceNetCloud.Query.QueryHandlers.Circuits.Queries;

public class GetCircuitPanelMappingQuery : IQuery
{
}
