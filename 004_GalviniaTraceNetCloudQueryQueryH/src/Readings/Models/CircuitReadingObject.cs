/*
 * Holds one circuit reading as text fields, defaulting to category "Other", display order 1 and an
 * empty display name, while ReadingType, Value and Unit stay null until set.
 */
using System.Text.Json.Serialization;
using System;

namespace Galvinia.TraceNetCloud.Query.QueryHandlers.Readings.Models;

public class CircuitReadingObject
{
    public string ReadingCategory { get; set; } = "Other";
    public string ReadingType { get; set; } = null;
    public string DisplayName { get; set; } = string.Empty;
    public int DisplayOrder { get; set; } = 1;
    public string Value { get; set; } = null;
    public string Unit { get; set; } = null;
    public DateTimeOffset OccurredAt { get; set; }
    public int DeviceIndex { get; set; }
}
