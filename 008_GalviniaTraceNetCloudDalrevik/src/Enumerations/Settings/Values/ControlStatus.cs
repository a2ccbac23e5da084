/*
 * Lists controller status codes, each with a display label and the device models that report it.
 * It keeps the default int base, unlike the byte-based setting enums beside it, so the values 0x00
 * to 0x10 are stored as int. Most codes list HTC, HTC3, NV910 and NV920, but a few list only one
 * of the two families.
 */
using Galvinia.TraceNetCloud.Dalrevik.Attributes;

namespace Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings.Values;

public enum ControlStatus
{
    /// <summary>
    /// Zero is the default, so an unset ControlStatus reads as normal control.
    /// </summary>
    [EmbryxEnumValueMetadata("Normal Temperature Control")]
    [DeviceCompatibility(DeviceType.HTC | DeviceType.HTC3 | DeviceType.NV910 | DeviceType.NV920)]
    NormalControl = 0x00,

    [EmbryxEnumValueMetadata("Digital Input Forced Off")]
    [DeviceCompatibility(DeviceType.HTC | DeviceType.HTC3 | DeviceType.NV910 | DeviceType.NV920)]
    DigitalInputForcedOff = 0x01,

    [EmbryxEnumValueMetadata("Digital Input Forced On")]
    [DeviceCompatibility(DeviceType.HTC | DeviceType.HTC3 | DeviceType.NV910 | DeviceType.NV920)]
    DigitalInputForcedOn = 0x02,

    [EmbryxEnumValueMetadata("Self Test in Progress")]
    [DeviceCompatibility(DeviceType.HTC | DeviceType.HTC3 | DeviceType.NV910 | DeviceType.NV920)]
    SelfTestInProgress = 0x03,

    [EmbryxEnumValueMetadata("Load Shedding Active")]
    [DeviceCompatibility(DeviceType.HTC | DeviceType.HTC3 | DeviceType.NV910 | DeviceType.NV920)]
    LoadSheddingActive = 0x04,

    [EmbryxEnumValueMetadata("Load Shedding in Fail Safe")]
    [DeviceCompatibility(DeviceType.HTC | DeviceType.HTC3 | DeviceType.NV910 | DeviceType.NV920)]
    LoadSheddingFailSafe = 0x05,

    /// <summary>
    /// The label "TS High Limit Cutout" differs from the member name, so searching the code by UI
    /// text will not find HighTemperatureTrip.
    /// </summary>
    [EmbryxEnumValueMetadata("TS High Limit Cutout")]
    [DeviceCompatibility(DeviceType.HTC | DeviceType.HTC3 | DeviceType.NV910 | DeviceType.NV920)]
    HighTemperatureTrip = 0x06,

    [EmbryxEnumValueMetadata("Contactor No Toggle")]
    [DeviceCompatibility(DeviceType.HTC | DeviceType.HTC3 | DeviceType.NV910 | DeviceType.NV920)]
    ContactorNoToggle = 0x07,

    [EmbryxEnumValueMetadata("High Current Trip")]
    [DeviceCompatibility(DeviceType.HTC | DeviceType.HTC3 | DeviceType.NV910 | DeviceType.NV920)]
    HighCurrentTrip = 0x08,

    [EmbryxEnumValueMetadata("Ground Current Trip")]
    [DeviceCompatibility(DeviceType.HTC | DeviceType.HTC3 | DeviceType.NV910 | DeviceType.NV920)]
    GroundCurrentTrip = 0x09,

    /// <summary>
    /// The label says "Configuration Lost" while the member is ConfigurationReset. This is one of
    /// two codes, with PriorityForcedOff, that list only HTC and HTC3.
    /// </summary>
    [EmbryxEnumValueMetadata("Configuration Lost")]
    [DeviceCompatibility(DeviceType.HTC | DeviceType.HTC3)]
    ConfigurationReset = 0x0A,

    [EmbryxEnumValueMetadata("Startup Delay")]
    [DeviceCompatibility(DeviceType.HTC | DeviceType.HTC3 | DeviceType.NV910 | DeviceType.NV920)]
    StartupDelay = 0x0B,

    [EmbryxEnumValueMetadata("Priority Forced Off")]
    [DeviceCompatibility(DeviceType.HTC | DeviceType.HTC3)]
    PriorityForcedOff = 0x0C,

    /// <summary>
    /// This code and the next two, 0x0D to 0x0F, list only NV910 and NV920.
    /// </summary>
    [EmbryxEnumValueMetadata("Programming In Progress")]
    [DeviceCompatibility(DeviceType.NV910 | DeviceType.NV920)]
    ProgrammingInProgress = 0x0D,

    [EmbryxEnumValueMetadata("EEPROM Fault")]
    [DeviceCompatibility(DeviceType.NV910 | DeviceType.NV920)]
    EepromFault = 0x0E,

    [EmbryxEnumValueMetadata("Run Time Error")]
    [DeviceCompatibility(DeviceType.NV910 | DeviceType.NV920)]
    RunTimeError = 0x0F,

    /// <summary>
    /// The last member has no trailing comma, so a new member needs a comma added after
    /// SpareCircuit.
    /// </summary>
    [EmbryxEnumValueMetadata("Spare Circuit")]
    [DeviceCompatibility(DeviceType.NV910 | DeviceType.NV920)]
    SpareCircuit = 0x10
}
