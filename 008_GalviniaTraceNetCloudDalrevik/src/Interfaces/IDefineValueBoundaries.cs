/*
 * Describes a numeric range as a minimum and a maximum, each flagged as inclusive or exclusive.
 */
namespace Galvinia.TraceNetCloud.Dalrevik.Interfaces;

public interface IDefineValueBoundaries
{
	double MinValue { get; }
	bool MinValueInclusive { get; }
	double MaxValue { get; }
	bool MaxValueInclusive { get; }
}
