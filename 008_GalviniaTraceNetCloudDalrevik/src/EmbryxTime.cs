/*
 * Turns timestamps that put an underscore between date and time into UTC DateTimeOffset values,
 * reading strings without an offset as UTC.
 */
using System;
using System.Globalization;

namespace Galvinia.TraceNetCloud.Dalrevik;

public static class EmbryxTime
{
    public static DateTimeOffset ParseEmbryxTime(string dalrevikTime)
    {
        return DateTimeOffset.Parse(dalrevikTime.Replace("_", " "), null,
            DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal);
    }

    public static DateTimeOffset FromDalrevikTime(this string dalrevikTime)
    {
        return ParseEmbryxTime(dalrevikTime);
    }
}
