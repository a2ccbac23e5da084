/*
 * Attribute holding a single ValueRangeDictionaries value, given to the constructor and exposed
 * read-only afterwards.
 */
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings.ValueRanges;

namespace Galvinia.TraceNetCloud.Dalrevik.Attributes;

public class ValueRangesAttribute : System.Attribute
{
    public ValueRangesAttribute(ValueRangeDictionaries deviceRangeDictionary)
    {
        ValueRangeDictionary = deviceRangeDictionary;
    }

    public ValueRangeDictionaries ValueRangeDictionary { get; }
}
