/*
 * Enumerates the controller serial baud-rate choices as a byte, with ASCII rates at values 0 to 4
 * and RTU rates at 5 to 9. Each member is tagged with display text and the device types it applies
 * to. TC1818 and TC1818_SR are listed only on the two 9600 entries. TCM2 and TCM18 appear on every
 * rate up to 57600.
 */
using Galvinia.TraceNetCloud.Dalrevik.Attributes;

namespace Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings.Values
{
    public enum ControllerBaudRateSetting : byte
    {
        [EmbryxEnumValueMetadata("ASCII 9600")]
        [DeviceCompatibility(DeviceType.TC1818 | DeviceType.TC1818_SR | DeviceType.TCM2 | DeviceType.TCM18)]
        ASCII9600 = 0,

        [EmbryxEnumValueMetadata("ASCII 19200", null, null, 1)]
        [DeviceCompatibility(DeviceType.TCM2 | DeviceType.TCM18)]
        ASCII19200 = 1,

        [EmbryxEnumValueMetadata("ASCII 38400", null, null, 2)]
        [DeviceCompatibility(DeviceType.TCM2 | DeviceType.TCM18)]
        ASCII38400 = 2,

        [EmbryxEnumValueMetadata("ASCII 57600", null, null, 3)]
        [DeviceCompatibility(DeviceType.TCM2 | DeviceType.TCM18)]
        ASCII57600 = 3,

        /// <summary>
        /// Both 115200 entries list DeviceType.None instead of any device.
        /// </summary>
        [EmbryxEnumValueMetadata("ASCII 115200", null, null, 4)]
        [DeviceCompatibility(DeviceType.None)]
        ASCII115200 = 4,

        /// <summary>
        /// The enum value continues from the ASCII block, so RTU9600 is 5, but the fourth metadata
        /// argument restarts at 10; RTU19200 therefore carries 11 against an enum value of 6.
        /// </summary>
        [EmbryxEnumValueMetadata("RTU 9600", null, null, 10)]
        [DeviceCompatibility(DeviceType.TC1818 | DeviceType.TC1818_SR | DeviceType.TCM2 | DeviceType.TCM18)]
        RTU9600 = 5,

        [EmbryxEnumValueMetadata("RTU 19200", null, null, 11)]
        [DeviceCompatibility(DeviceType.TCM2 | DeviceType.TCM18)]
        RTU19200 = 6,

        [EmbryxEnumValueMetadata("RTU 38400", null, null, 12)]
        [DeviceCompatibility(DeviceType.TCM2 | DeviceType.TCM18)]
        RTU38400 = 7,

        [EmbryxEnumValueMetadata("RTU 57600", null, null, 13)]
        [DeviceCompatibility(DeviceType.TCM2 | DeviceType.TCM18)]
        RTU57600 = 8,

        [EmbryxEnumValueMetadata("RTU 115200", null, null, 14)]
        [DeviceCompatibility(DeviceType.None)]
        RTU115200 = 9
    }
}
