/*
 * Byte enum of line versus ambient sensing for DCM and GenesisPanel485. Numbering starts at 1, so
 * a default value of 0 matches no named member.
 */
using Galvinia.TraceNetCloud.Dalrevik.Attributes;

namespace Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings.Values
{
    public enum SensingTypeSetting : byte
    {
        [EmbryxEnumValueMetadata("Line Sensing", "Line Sensing", "Line Sensing")]
        [DeviceCompatibility(DeviceType.DCM | DeviceType.GenesisPanel485)]
        LineSensing = 1,

        [EmbryxEnumValueMetadata("Ambient Sensing", "Ambient Sensing", "Ambient Sensing")]
        [DeviceCompatibility(DeviceType.DCM | DeviceType.GenesisPanel485)]
        AmbientSensing = 2
    }
}
