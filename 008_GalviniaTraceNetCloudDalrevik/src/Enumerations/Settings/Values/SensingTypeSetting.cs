using Galvinia.TraceNetCloud.Dalrevik.Attributes;

namespace Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings.Values
{
    /// <summary>
    /// No member is 0, so a default-initialised field holds a value that matches no named member.
    /// </summary>
    public enum SensingTypeSetting : byte
    {
        /// <summary>
        /// The label, description and third argument are all the same string.
        /// </summary>
        [DalrevikEnumValueMetadata("Line Sensing", "Line Sensing", "Line Sensing")]
        [DeviceCompatibility(DeviceType.DCM | DeviceType.GenesisPanel485)]
        LineSensing = 1,

        [DalrevikEnumValueMetadata("Ambient Sensing", "Ambient Sensing", "Ambient Sensing")]
        [DeviceCompatibility(DeviceType.DCM | DeviceType.GenesisPanel485)]
        AmbientSensing = 2
    }
}
