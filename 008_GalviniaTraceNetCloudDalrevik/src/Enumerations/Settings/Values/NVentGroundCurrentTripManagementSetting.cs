/*
 * Byte on/off enum for ground-current trip management, listed for DCM, GenesisPanel485 and
 * NGC30_Module. Each member also supplies a lowercase form through the lowerCase argument, and a
 * default value is Off (0).
 */
using Galvinia.TraceNetCloud.Dalrevik.Attributes;

namespace Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings.Values
{
    public enum NVentGroundCurrentTripManagementSetting : byte
    {
        [EmbryxEnumValueMetadata("On", "", lowerCase: "on")]
        [DeviceCompatibility(DeviceType.DCM | DeviceType.GenesisPanel485 | DeviceType.NGC30_Module)]
        On = 1,

        [EmbryxEnumValueMetadata("Off", "", lowerCase: "off")]
        [DeviceCompatibility(DeviceType.DCM | DeviceType.GenesisPanel485 | DeviceType.NGC30_Module)]
        Off = 0
    }
}
