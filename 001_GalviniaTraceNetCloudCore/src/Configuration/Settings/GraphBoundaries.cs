/*
 * Readonly value pair of optional integer bounds; either may be null.
 */
namespace Galvinia.TraceNetCloud.Core.Configuration.Settings;

public readonly record struct GraphBoundaries(int? LowerBound, int? UpperBound);
