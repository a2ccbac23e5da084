using System;
using Newtonsoft.Json;

namespace Galvinia.TraceNetCloud.Dalrevik.Model;

/// <summary>
/// Envelope whose "data" part EmbryxMessage lifts out as the payload.
/// </summary>
public class EmbryxPayload
{
    public EmbryxPayload(object data)
    {
        Meta = new object();
        Data = data;
    }

    [JsonProperty("meta")] public object Meta { get; set; }

    [JsonProperty("data")] public object Data { get; set; }
}

public class EmbryxPayloadData
{
    [JsonProperty("value")] public object Value { get; set; }

    /// <summary>
    /// Units default to "none" when not set.
    /// </summary>
    [JsonProperty("units")] public string Units { get; set; } = "none";
}

public class EmbryxTimestampedValue
{
    public EmbryxTimestampedValue()
    {
    }

    public EmbryxTimestampedValue(object value)
    {
        Value = value;
    }

    [JsonProperty("value")] public object Value { get; set; } = 0;

    /// <summary>
    /// Default timestamp is taken at construction, in UTC, in the underscore format
    /// ParseEmbryxTime reads.
    /// </summary>
    [JsonProperty("timestamp")] public string TimeStamp { get; set; } = DateTimeOffset.UtcNow.ToString("yyyy-MM-dd_HH:mm:ss.fff");
}

public class EmbryxTimestampedUnitValue : EmbryxTimestampedValue
{
    public EmbryxTimestampedUnitValue() : base()
    {
    }

    public EmbryxTimestampedUnitValue(object value, string unit) : base(value)
    {
        Unit = unit;
    }

    [JsonProperty("units")] public string Unit { get; set; } = "none";
}
