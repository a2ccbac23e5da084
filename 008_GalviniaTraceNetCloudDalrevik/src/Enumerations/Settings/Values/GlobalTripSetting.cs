/*
 * Byte enum of global trip states: Off and On apply to all devices, while AllOff and AllOn are
 * listed for TCM2 only. On and AllOn pass a third metadata argument of 1 that Off and AllOff omit.
 */
using Galvinia.TraceNetCloud.Dalrevik.Attributes;

namespace Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings.Values
{
    public enum GlobalTripSetting : byte
    {
        [EmbryxEnumValueMetadata("Off", "Off")]
        [DeviceCompatibility(DeviceType.AllDevices)]
        Off = 0,

        [EmbryxEnumValueMetadata("On", "On", 1)]
        [DeviceCompatibility(DeviceType.AllDevices)]
        On = 1,

        [EmbryxEnumValueMetadata("All Off", "All Off")]
        [DeviceCompatibility(DeviceType.TCM2)]
        AllOff = 2,

        [EmbryxEnumValueMetadata("All On", "All On", 1)]
        [DeviceCompatibility(DeviceType.TCM2)]
        AllOn = 3
    }
}
