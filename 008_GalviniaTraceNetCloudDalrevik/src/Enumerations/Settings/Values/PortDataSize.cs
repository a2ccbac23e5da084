/*
 * Byte enum of serial data bits where the value is an index, not the bit count: (byte)Eight is 1,
 * while 8 appears in the metadata.
 */
using Galvinia.TraceNetCloud.Dalrevik.Attributes;

namespace Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings.Values
{
    public enum PortDataSize : byte
    {
        [EmbryxEnumValueMetadata("7", null, 7, 1, null, null, 7)]
        Seven = 0,
        [EmbryxEnumValueMetadata("8", null, 8, 2, null, null, 8)]
        Eight = 1,
    }
}
