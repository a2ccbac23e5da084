/*
 * Byte enum of RTD control modes, bracketed by hidden sentinels: Invalid at 0x00 and NotUsed at
 * 0xff. The single and dual pipe-sense, ambient and mixed modes (1 to 5) are listed for TCM18 and
 * DCM. Normal, HighLimitCutoutEnabled and NotInstalled (6 to 8) list DeviceType.None. For values 1
 * to 8 the fourth metadata argument equals the enum value.
 */
using System;
using Galvinia.TraceNetCloud.Dalrevik.Attributes;

namespace Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings.Values
{
    public enum RtdControlModeSetting : byte
    {
        /// <summary>
        /// Invalid is 0, so a default or zero-filled value lands here rather than on a usable mode.
        /// </summary>
        [EmbryxEnumValueMetadata("INVALID")]
        [DeviceCompatibility(DeviceType.None)]
        [HideInUISelection]
        Invalid = 0x00,

        [EmbryxEnumValueMetadata("Single Pipe Sense", null, null, 1)]
        [DeviceCompatibility(DeviceType.TCM18 | DeviceType.DCM)]
        SinglePipeSense = 0x01,

        [EmbryxEnumValueMetadata("Dual Pipe Sense", null, null, 2)]
        [DeviceCompatibility(DeviceType.TCM18| DeviceType.DCM)]
        DualPipeSense = 0x02,

        [EmbryxEnumValueMetadata("Single Ambient", null, null, 3)]
        [DeviceCompatibility(DeviceType.TCM18| DeviceType.DCM)]
        SingleAmbient = 0x03,

        [EmbryxEnumValueMetadata("Dual Ambient", null, null, 4)]
        [DeviceCompatibility(DeviceType.TCM18| DeviceType.DCM)]
        DualAmbient = 0x04,

        [EmbryxEnumValueMetadata("Dual Mixed", null, null, 5)]
        [DeviceCompatibility(DeviceType.TCM18| DeviceType.DCM)]
        DualMixed = 0x05,

        [EmbryxEnumValueMetadata("Normal", null, null, 6)]
        [DeviceCompatibility(DeviceType.None)]
        Normal = 0x06,

        [EmbryxEnumValueMetadata("High Limit Cutout Enabled", null, null, 7)]
        [DeviceCompatibility(DeviceType.None)]
        HighLimitCutoutEnabled = 0x07,

        [EmbryxEnumValueMetadata("Not Installed", null, null, 8)]
        [DeviceCompatibility(DeviceType.None)]
        NotInstalled = 0x08,

        /// <summary>
        /// NotUsed passes int.MaxValue where the other members pass their own value, placing it
        /// above every other member in that argument.
        /// </summary>
        [EmbryxEnumValueMetadata("Not Used", null, null, int.MaxValue)]
        [DeviceCompatibility(DeviceType.None)]
        [HideInUISelection]
        NotUsed = 0xff
    }
}
