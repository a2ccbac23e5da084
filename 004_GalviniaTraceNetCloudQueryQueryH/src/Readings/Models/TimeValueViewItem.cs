/*
 * Holds one numeric point of a reading series, with time and value serialized to JSON as "t" and
 * "y".
 */
using System.Text.Json.Serialization;
using System;

namespace Galvinia.TraceNetCloud.Query.QueryHandlers.Readings.Models;

public class TimeValueViewItem
{
    [JsonPropertyName("t")]
    public DateTimeOffset DateTime { get; set; }
    [JsonPropertyName("y")]
    public double Value { get; set; }
    /// <summary>
    /// CircuitReadingsView reads this code from the first item to label the whole series.
    /// </summary>
    public byte Units { get; set; }
    public int DeviceIndex { get; set; }
    public int ReadingType { get; set; }
}
