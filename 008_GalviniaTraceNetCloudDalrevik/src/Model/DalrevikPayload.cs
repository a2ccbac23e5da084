using System;
using Newtonsoft.Json;

namespace Galvinia.TraceNetCloud.Dalrevik.Model;

/// <summary>
/// Envelope whose "data" part DalrevikMessage lifts out as the payload.
/// </summary>
public class DalrevikPayload
{
    public DalrevikPayload(object data)
    {
        Meta = new object();
        Data = data;
    }

    [JsonProperty("meta")] public object Meta { get; set; }

    [JsonProperty("data")] public object Data { get; set; }
}

public class DalrevikPayloadData
{
    [JsonProperty("value")] public object Value { get; set; }

    /// <summary>
    /// Units default to "none" when not set.
    /// </summary>
    [JsonProperty("units")] public string Units { get; set; } = "none";
}

public class DalrevikTimestampedValue
{
    public DalrevikTimestampedValue()
    {
    }

    public DalrevikTimestampedValue(object value)
    {
        Value = value;
    }

    [JsonProperty("value")] public object Value { get; set; } = 0;

    /// <summary>
    /// Default timestamp is taken at construction, in UTC, in the underscore format
    /// ParseDalrevikTime reads.
    /// </summary>
    [JsonProperty("timestamp")] public string TimeStamp { get; set; } = DateTimeOffset.UtcNow.ToString("yyyy-MM-dd_HH:mm:ss.fff");
}

public class DalrevikTimestampedUnitValue : DalrevikTimestampedValue
{
    public DalrevikTimestampedUnitValue() : base()
    {
    }

    public DalrevikTimestampedUnitValue(object value, string unit) : base(value)
    {
        Unit = unit;
    }

    [JsonProperty("units")] public string Unit { get; set; } = "none";
}
