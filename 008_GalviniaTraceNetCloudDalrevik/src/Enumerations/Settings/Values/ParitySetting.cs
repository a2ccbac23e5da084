/*
 * Byte enum of serial parity with no device restriction. Each value is repeated as a string in the
 * third argument and as the last argument, and the fourth argument is one higher, so Even gives 1,
 * "1", 2.
 */
using Galvinia.TraceNetCloud.Dalrevik.Attributes;

namespace Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings.Values
{
    public enum ParitySetting : byte
    {
        [EmbryxEnumValueMetadata("None", null, "0", 1, null, null, 0)]
        None = 0,

        [EmbryxEnumValueMetadata("Even", null, "1", 2, null, null, 1)]
        Even = 1,

        [EmbryxEnumValueMetadata("Odd", null, "2", 3, null, null, 2)]
        Odd = 2
    }
}
