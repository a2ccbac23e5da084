/*
 * Byte enum of the relay that switches a heater, mechanical (0) or solid-state (1), listed for DCM
 * and GenesisPanel485. The third and last metadata arguments repeat the enum value, and the fourth
 * is 0 on both.
 */
using Galvinia.TraceNetCloud.Dalrevik.Attributes;

namespace Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings.Values
{
    public enum RelayTypeSetting : byte
    {
        [EmbryxEnumValueMetadata("Mechanical", "Switched by a mechanical relay", 0, 0, null, null, 0)]
        [DeviceCompatibility(DeviceType.DCM | DeviceType.GenesisPanel485)]
        Heater_MechanicalRelay = 0,

        [EmbryxEnumValueMetadata("Solid-State", "Switched by a solid-state relay", 1, 0, null, null, 1)]
        [DeviceCompatibility(DeviceType.DCM | DeviceType.GenesisPanel485)]
        Heater_SSR = 1
    }
}
