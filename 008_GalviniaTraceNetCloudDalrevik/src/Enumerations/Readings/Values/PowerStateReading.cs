using Galvinia.TraceNetCloud.Dalrevik.Attributes;

namespace Galvinia.TraceNetCloud.Dalrevik.Enumerations.Readings.Values
{
    /// <summary>
    /// Power state reading enum.
    /// </summary>
    public enum PowerStateReading : byte
    {
        /// <summary>
        /// Enabled, powered on
        /// </summary>
        [EmbryxEnumValueMetadata(NameKey = "Enabled, On", DescriptionKey = "Enabled and powered on")]
        [DeviceCompatibility(DeviceType.AllControllers)]
        Enabled_On = 0,

        /// <summary>
        /// Enabled, powered off
        /// </summary>
        [EmbryxEnumValueMetadata(NameKey = "Enabled, Off", DescriptionKey = "Enabled and powered off")]
        [DeviceCompatibility(DeviceType.HTC | DeviceType.HTC3)]
        Enabled_Off = 1,

        /// <summary>
        /// Enabled, in startup mode
        /// </summary>
        [EmbryxEnumValueMetadata(NameKey = "Enabled, In Startup", DescriptionKey = "Enabled and in startup mode")]
        [DeviceCompatibility(DeviceType.AllControllers)]
        Enabled_InStartup = 2,

        /// <summary>
        /// Disabled
        /// </summary>
        [EmbryxEnumValueMetadata(NameKey = "Disabled", DescriptionKey = "Disabled")]
        [DeviceCompatibility(DeviceType.AllControllers)]
        Disabled = 3,

        /// <summary>
        /// Tripped
        /// </summary>
        [EmbryxEnumValueMetadata(NameKey = "Tripped", DescriptionKey = "Tripped")]
        [DeviceCompatibility(DeviceType.AllControllers)]
        Tripped = 4,

        /// <summary>
        /// Forced on
        /// </summary>
        [EmbryxEnumValueMetadata(NameKey = "Forced On", DescriptionKey = "Forced on")]
        [DeviceCompatibility(DeviceType.AllControllers)]
        ForcedOn = 5,

        /// <summary>
        /// Forced off
        /// </summary>
        [EmbryxEnumValueMetadata(NameKey = "Forced Off", DescriptionKey = "Forced off")]
        [DeviceCompatibility(DeviceType.AllControllers)]
        ForcedOff = 6,

        /// <summary>
        /// Forced on by hardware
        /// </summary>
        [EmbryxEnumValueMetadata(NameKey = "Hardware Forced On", DescriptionKey = "Forced on by hardware")]
        [DeviceCompatibility(DeviceType.AllControllers)]
        HardwareForcedOn = 7,

        /// <summary>
        /// Forced off by hardware
        /// </summary>
        [EmbryxEnumValueMetadata(NameKey = "Hardware Forced Off", DescriptionKey = "Forced off by hardware")]
        [DeviceCompatibility(DeviceType.AllControllers)]
        HardwareForcedOff = 8,

        /// <summary>
        /// Spare
        /// </summary>
        [EmbryxEnumValueMetadata(NameKey = "Spare", DescriptionKey = "Spare mode")]
        [DeviceCompatibility(DeviceType.AllControllers)]
        Spare = 9,

        /// <summary>
        /// Enabled
        /// </summary>
        [EmbryxEnumValueMetadata(NameKey = "Enabled", DescriptionKey = "Enabled")]
        [DeviceCompatibility(DeviceType.AllControllers)]
        [System.Obsolete]
        Enabled = 255,
    }
}
