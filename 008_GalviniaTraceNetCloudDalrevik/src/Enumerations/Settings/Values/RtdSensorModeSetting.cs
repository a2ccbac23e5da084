/*
 * Byte enum of RTD sensor modes with no device restriction. Invalid at 0 is hidden. For the other
 * members the fourth metadata argument runs opposite to the value, so MonitorOnly (1) carries 5
 * and ControlHighCutout (4) carries 2.
 */
using Galvinia.TraceNetCloud.Dalrevik.Attributes;

namespace Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings.Values
{
    public enum RtdSensorModeSetting : byte
    {
        [EmbryxEnumValueMetadata("INVALID")]
        [HideInUISelection]
        Invalid = 0x00,

        [EmbryxEnumValueMetadata("Monitor Only", null, null, 5)]
        MonitorOnly = 0x01,

        [EmbryxEnumValueMetadata("Control Only", null, null, 4)]
        ControlOnly = 0x02,

        [EmbryxEnumValueMetadata("Monitor High Cutout", null, null, 3)]
        MonitorHighCutout = 0x03,

        [EmbryxEnumValueMetadata("Control High Cutout", null, null, 2)]
        ControlHighCutout = 0x04
    }
}
