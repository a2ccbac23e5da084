namespace Galvinia.TraceNetCloud.Query.QueryHandlers.Readings.Queries;

/// <summary>
/// Defines the compression algorithms available for historical reading queries.
/// </summary>
public enum ReadingCompressionType
{
    /// <summary>
    /// No compression. Returns all matching readings.
    /// </summary>
    None,

    /// <summary>
    /// Removes consecutive readings with identical device details (temperature, set points, thermostat states).
    /// Useful for status-based filtering where only changes are interesting.
    /// </summary>
    RemoveDuplicates,

    /// <summary>
    /// Groups readings into fixed-size blocks and returns averaged temperatures per block.
    /// Useful for temperature-based filtering to reduce dataset size while maintaining trends.
    /// </summary>
    BlockCompression
}
