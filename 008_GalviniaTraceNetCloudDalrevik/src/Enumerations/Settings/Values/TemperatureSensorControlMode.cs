/*
 * Int enum of T2000 control strategies over two temperature sensors, Ts1 and Ts2. A strategy
 * either uses one sensor and fails off/on or to the other sensor, or uses the average or lowest
 * reading and fails off/on or to the good sensor, or runs as an ATC slave. Values 0 to 8 are
 * listed for T2000 only.
 */
using Galvinia.TraceNetCloud.Dalrevik.Attributes;

namespace Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings.Values
{
    public enum TemperatureSensorControlMode
    {
        [EmbryxEnumValueMetadata("Ts1 Fail Off On")]
        [DeviceCompatibility(DeviceType.T2000)]
        Ts1FailOffOn = 0,

        [EmbryxEnumValueMetadata("Ts1 Fail To Ts2")]
        [DeviceCompatibility(DeviceType.T2000)]
        Ts1FailToTs2 = 1,

        [EmbryxEnumValueMetadata("Ts2 Fail Off On")]
        [DeviceCompatibility(DeviceType.T2000)]
        Ts2FailOffOn = 2,

        [EmbryxEnumValueMetadata("Ts2 Fail To Ts1")]
        [DeviceCompatibility(DeviceType.T2000)]
        Ts2FailToTs1 = 3,

        [EmbryxEnumValueMetadata("Average Fail Off On")]
        [DeviceCompatibility(DeviceType.T2000)]
        AverageFailOffOn = 4,

        [EmbryxEnumValueMetadata("Average Fail To Good")]
        [DeviceCompatibility(DeviceType.T2000)]
        AverageFailToGood = 5,

        [EmbryxEnumValueMetadata("Lowest Fail Off On")]
        [DeviceCompatibility(DeviceType.T2000)]
        LowestFailOffOn = 6,

        [EmbryxEnumValueMetadata("Lowest Fail To Good")]
        [DeviceCompatibility(DeviceType.T2000)]
        LowestFailToGood = 7,

        [EmbryxEnumValueMetadata("ATC Slave Mode")]
        [DeviceCompatibility(DeviceType.T2000)]
        AtcSlave = 8,

        /// <summary>
        /// Invalid and Undefined share 255, so they compare equal and a value of 255 cannot tell
        /// them apart. Enum.ToString or GetName for 255 may return either name, and only Invalid
        /// carries the attributes.
        /// </summary>
        [EmbryxEnumValueMetadata("Invalid", "Invalid or unknown setting")]
        [DeviceCompatibility(DeviceType.None)]
        [HideInUISelection]
        Invalid = 255,
        Undefined = 255
    }
}
