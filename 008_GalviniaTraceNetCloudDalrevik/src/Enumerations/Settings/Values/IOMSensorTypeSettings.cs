/*
 * Byte enum of what an IOM sensor input is set to do: disabled, load shed, force circuit on or
 * steam out. Values 0 to 3 are listed for DCM, GenesisPanel485 and both GenesisDuo variants, and
 * each passes a third metadata argument equal to its own value.
 */
using Galvinia.TraceNetCloud.Dalrevik.Attributes;

namespace Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings.Values
{
    public enum IOMSensorTypeSettings : byte
    {
        [EmbryxEnumValueMetadata("Disabled", "Disabled", 0)]
        [DeviceCompatibility(DeviceType.DCM | DeviceType.GenesisPanel485 | DeviceType.GenesisDuo | DeviceType.GenesisDuoWithLimiter)]
        Disabled = 0,

        [EmbryxEnumValueMetadata("Load Shed", "Load Shed", 1)]
        [DeviceCompatibility(DeviceType.DCM | DeviceType.GenesisPanel485 | DeviceType.GenesisDuo | DeviceType.GenesisDuoWithLimiter)]
        LoadShed = 1,

        [EmbryxEnumValueMetadata("Force Circuit On", "Force Circuit On", 2)]
        [DeviceCompatibility(DeviceType.DCM | DeviceType.GenesisPanel485 | DeviceType.GenesisDuo | DeviceType.GenesisDuoWithLimiter)]
        ForceCircuitOn = 2,

        [EmbryxEnumValueMetadata("Steam Out", "Steam Out", 3)]
        [DeviceCompatibility(DeviceType.DCM | DeviceType.GenesisPanel485 | DeviceType.GenesisDuo | DeviceType.GenesisDuoWithLimiter)]
        SteamOut = 3,

        /// <summary>
        /// Invalid takes 255, the top of the byte range, leaving 4 to 254 unassigned. It is marked
        /// HideInUISelection and lists HTC and HTC3 rather than the devices above.
        /// </summary>
        [EmbryxEnumValueMetadata("INVALID", "Invalid or unknown setting")]
        [DeviceCompatibility(DeviceType.HTC | DeviceType.HTC3)]
        [HideInUISelection]
        Invalid = 255
    }
}
