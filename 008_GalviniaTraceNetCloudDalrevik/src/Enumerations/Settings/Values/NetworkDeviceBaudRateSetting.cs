/*
 * Byte enum of network-device baud rates, listed for Bridge except 115200, which lists
 * DeviceType.None. The enum value is only an index: (byte)BR_19200 is 1, while the rate 19200
 * appears as text in the first and third arguments and as a number in the last.
 */
using Galvinia.TraceNetCloud.Dalrevik.Attributes;

namespace Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings.Values
{
    public enum NetworkDeviceBaudRateSetting : byte
    {
        [EmbryxEnumValueMetadata("9600", null, "9600", 0, null, null, 9600)]
        [DeviceCompatibility(DeviceType.Bridge)]
        BR_9600 = 0,
        [EmbryxEnumValueMetadata("19200", null, "19200", 0, null, null, 19200)]
        [DeviceCompatibility(DeviceType.Bridge)]
        BR_19200 = 1,
        [EmbryxEnumValueMetadata("38400", null, "38400", 0, null, null, 38400)]
        [DeviceCompatibility(DeviceType.Bridge)]
        BR_38400 = 2,
        [EmbryxEnumValueMetadata("57600", null, "57600", 0, null, null, 57600)]
        [DeviceCompatibility(DeviceType.Bridge)]
        BR_57600 = 3,
        [EmbryxEnumValueMetadata("115200", null, "115200", 0, null, null, 115200)]
        [DeviceCompatibility(DeviceType.None)]
        BR_115200 = 4
    }
}
