/*
 * Describes a request for one reading type of one circuit over an optional time window, as a
 * read-only query object handed on through IQuery. Values are set only in the constructor; the
 * optional bounds, device index, compression and first-value interpolation default to null, 0,
 * None and false.
 */
using System.ComponentModel.DataAnnotations;
using System;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Readings;
using Galvinia.TraceNetCloud.Core.Cqrs;

namespace Galvinia.TraceNetCloud.Query.QueryHandlers.Readings.Queries;

public class GetCircuitReadingsQuery : IQuery
{
    /// <summary>
    /// maxDataPoints arrives as UInt16 and is widened to int, so MaxDataPoints always lies between
    /// 0 and 65535.
    /// </summary>
    public GetCircuitReadingsQuery(Guid circuitId,
                                   DateTimeOffset? startTime,
                                   DateTimeOffset? endTime,
                                   EmbryxCircuitReading readingType,
                                   UInt16 maxDataPoints,
                                   int? lowerBound = null,
                                   int? upperBound = null,
                                   int deviceIndex = 0,
                                   ReadingCompressionType dataCompression = ReadingCompressionType.None,
                                   bool interpolateFirstValue = false)
    {
        CircuitId = circuitId;
        StartTime = startTime;
        EndTime = endTime;
        ReadingType = readingType;
        DeviceIndex = deviceIndex;
        DataCompression = dataCompression;
        InterpolateFirstValue = interpolateFirstValue;
        MaxDataPoints = maxDataPoints;
        LowerBound = lowerBound;
        UpperBound = upperBound;
    }

    public Guid CircuitId { get; }
    /// <summary>
    /// A null StartTime or EndTime is stored as null, not replaced with a default time.
    /// </summary>
    public DateTimeOffset? StartTime { get; }
    public DateTimeOffset? EndTime { get; }
    public EmbryxCircuitReading ReadingType { get; }
    public int DeviceIndex { get; }
    public ReadingCompressionType DataCompression { get; }
    public bool InterpolateFirstValue { get; }
    public int MaxDataPoints { get; } 
    /// <summary>
    /// LowerBound and UpperBound stay null unless the caller supplies them.
    /// </summary>
    public int? LowerBound { get; }
    public int? UpperBound { get; }
}
