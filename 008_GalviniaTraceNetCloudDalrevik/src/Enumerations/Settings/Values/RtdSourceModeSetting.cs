/*
 * Byte enum of where an RTD reading comes from: local, remote, CAN network, front side or back
 * side, plus NotUsed. Invalid at 0 is hidden. From 1 to 6 the fourth metadata argument counts down
 * from 5 to 0, so BackSide (6) carries 0.
 */
using Galvinia.TraceNetCloud.Dalrevik.Attributes;

namespace Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings.Values
{
    public enum RtdSourceModeSetting : byte
    {
        [EmbryxEnumValueMetadata("INVALID")]
        [HideInUISelection]
        Invalid = 0x00,

        [EmbryxEnumValueMetadata("Not Used", null, null, 5)]
        NotUsed = 0x01,

        [EmbryxEnumValueMetadata("Local", null, null, 4)]
        Local = 0x02,

        [EmbryxEnumValueMetadata("Remote", null, null, 3)]
        Remote = 0x03,

        [EmbryxEnumValueMetadata("CAN Network", null, null, 2)]
        CanNetwork = 0x04,

        [EmbryxEnumValueMetadata("Front Side", null, null, 1)]
        FrontSide = 0x05,

        [EmbryxEnumValueMetadata("Back Side", null, null, 0)]
        BackSide = 0x06
    }
}
