/*
 * Byte enum of serial stop bits whose values equal the count they name, so (byte)Two is 2; the
 * fourth metadata argument is one higher.
 */
using Galvinia.TraceNetCloud.Dalrevik.Attributes;

namespace Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings.Values
{
    public enum PortStopBits : byte
    {
        [EmbryxEnumValueMetadata("0", null, 0, 1, null, null, 0)]
        Zero = 0,
        [EmbryxEnumValueMetadata("1", null, 1, 2, null, null, 1)]
        One = 1,
        [EmbryxEnumValueMetadata("2", null, 2, 3, null, null, 2)]
        Two = 2,
    }
}
