/*
 * Byte enum choosing whether several inputs are combined by taking the lowest value or the
 * average.
 */
namespace Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings.Values
{
    public enum InputAggregationMethodSetting : byte
    {
        UseLowest = 0,
        UseAverage = 1
    }
}
