/*
 * Gives each heating control method a one-byte code, with a display label, a description, an
 * optional JSON name and the device models it applies to. A method used by two device families is
 * declared twice under different bytes with the same label, so a label alone does not identify a
 * member. Members are not declared in numeric order: 0x13 and 0x14 sit among the low values.
 */
using Galvinia.TraceNetCloud.Dalrevik.Attributes;

namespace Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings.Values;

public enum ControlMethodSetting : byte
{
    //Used by DTM
    [EmbryxEnumValueMetadata("On Off", "Applies 100% power (fully on) when the circuit’s control temperature is less than the maximum setting, and applies 0% power (fully off) when temperature is at or exceeds maximum.")]
    [DeviceCompatibility(DeviceType.TC202 | DeviceType.TCM2 | DeviceType.TCM18 | DeviceType.DCM | DeviceType.GenesisPanel485 | DeviceType.NV910 | DeviceType.GenesisDuo | DeviceType.GenesisDuoWithLimiter)]
    OnOff = 0x00,

    [EmbryxEnumValueMetadata("Soft Start", "Soft Start")]
    [DeviceCompatibility(DeviceType.TC202 | DeviceType.TCM18 | DeviceType.DCM | DeviceType.GenesisPanel485 | DeviceType.GenesisDuo | DeviceType.GenesisDuoWithLimiter)]
    SoftStart = 0x01,

    /// <summary>
    /// Shares its label and description with Proportional_nVent (0x13), declared next. The two
    /// differ only in byte, device list and jsonName, which this member leaves unset.
    /// </summary>
    [EmbryxEnumValueMetadata("Proportional", "Applies power to the circuit in inverse proportion to how close the circuit is to its maintain temperature")]
    [DeviceCompatibility(DeviceType.TCM2 | DeviceType.TCM18 | DeviceType.DCM | DeviceType.GenesisPanel485 | DeviceType.T2000 | DeviceType.GenesisDuo | DeviceType.GenesisDuoWithLimiter)]
    Proportional = 0x02,

    // Genesis Modules duplication (NGC) (NV920 NGC30_Module)
    [EmbryxEnumValueMetadata("Proportional", "Applies power to the circuit in inverse proportion to how close the circuit is to its maintain temperature", jsonName: "Proportional")]
    [DeviceCompatibility(DeviceType.NV920 | DeviceType.NGC30_Module)]
    Proportional_nVent = 0x13,

    [EmbryxEnumValueMetadata("Ambient Proportional", "Ambient Proportional")]
    [DeviceCompatibility(DeviceType.TCM2 | DeviceType.NV910)]
    AmbientProportional = 0x03,

    //Used by T900
    [EmbryxEnumValueMetadata("APCM", "Ambient-proportional Control Mechanical", jsonName: "APCM")]
    [DeviceCompatibility(DeviceType.TCM2 | DeviceType.GenesisDuo | DeviceType.GenesisDuoWithLimiter)]
    APCM = 0x04,

    // 1818+ use this coic to transcription the selfAdjust
    [EmbryxEnumValueMetadata("Self Adjust", "Self Adjust", jsonName: "selfAdjust")] // T2032
    [DeviceCompatibility(DeviceType.TC1818_All)]
    SelfAdjust = 0x05,

    [EmbryxEnumValueMetadata("Ambient", "Ambient", jsonName: "ambient")]
    [DeviceCompatibility(DeviceType.NV910)]
    Ambient = 0x06,

    // Legacy only
    [EmbryxEnumValueMetadata("PID", "PID")]
    [DeviceCompatibility(DeviceType.None)]
    PID = 0x07,

    /// <summary>
    /// Its label Deadband is also used by Deadband (0x17), and its jsonName OnOff_SSR is the same
    /// as that of OnOff_Ssr_nVent (0x14). The device lists tell them apart: NV920 here.
    /// </summary>
    [EmbryxEnumValueMetadata("Deadband", "Deadband Ambient controller via on/off", jsonName: "OnOff_SSR")]
    [DeviceCompatibility(DeviceType.NV920)]
    DeadbandAmbient = 0x08,

    /// <summary>
    /// This member and OnOff_Ssr_nVent (0x14) share a label and description. Their jsonNames differ
    /// only in the case of the first letter, onOff_SSR against OnOff_SSR, so a case-insensitive
    /// comparison cannot tell them apart.
    /// </summary>
    [EmbryxEnumValueMetadata("On/Off SSR", "On-Off control method for controllers with Solid State Relays. Applies 100% power (fully on) when the circuit’s control temperature is less than the maximum setting, and applies 0% power (fully off) when temperature is at or exceeds maximum. When turning on, the duty cycle gradually increases by way of cycle-omission from 18% to 100%.", jsonName: "onOff_SSR")]
    [DeviceCompatibility(DeviceType.TCM2)]
    OnOff_Ssr = 0x09,

    [EmbryxEnumValueMetadata("On/Off SSR", "On-Off control method for controllers with Solid State Relays. Applies 100% power (fully on) when the circuit’s control temperature is less than the maximum setting, and applies 0% power (fully off) when temperature is at or exceeds maximum. When turning on, the duty cycle gradually increases by way of cycle-omission from 18% to 100%.", jsonName: "OnOff_SSR")]
    [DeviceCompatibility(DeviceType.NV910 | DeviceType.NGC30_Module)]
    OnOff_Ssr_nVent = 0x14,

    [EmbryxEnumValueMetadata("PASC SSR", "Proportional Ambient Sensing Control (SSR)", jsonName: "PASC_SSR")]
    [DeviceCompatibility(DeviceType.NV910 | DeviceType.NV920 | DeviceType.NGC30_Module)]
    Pasc_Ssr = 0x0A,

    /// <summary>
    /// DutySchedule, ExtControl, SetpointSchedule, MonitorOnly and Voltage have empty descriptions,
    /// so only their label and jsonName describe them.
    /// </summary>
    [EmbryxEnumValueMetadata("Duty Schedule", "", jsonName: "dutySchedule")]
    [DeviceCompatibility(DeviceType.NV910)]
    DutySchedule = 0x0B,

    [EmbryxEnumValueMetadata("Ext Control", "", jsonName: "extControl")]
    [DeviceCompatibility(DeviceType.NV910)]
    ExtControl = 0x0C,

    /// <summary>
    /// This hardware-forced on and off pair are control methods for NGC30_Module only. They are
    /// separate from the members of the same names in CircuitPowerStateSetting at 0x20 and 0x21.
    /// </summary>
    [EmbryxEnumValueMetadata("Hardware ForcedOn", "Circuit is set to forced-on by hardware.", jsonName: "hardwareForcedOn")]
    [DeviceCompatibility(DeviceType.NGC30_Module)]
    HardwareForcedOn = 0x0D,

    [EmbryxEnumValueMetadata("Hardware ForcedOff", "Circuit is set to forced-off by hardware.", jsonName: "hardwareForcedOff")]
    [DeviceCompatibility(DeviceType.NGC30_Module)]
    HardwareForcedOff = 0x0E,

    [EmbryxEnumValueMetadata("Setpoint Schedule", "", jsonName: "setpointSchedule")]
    [DeviceCompatibility(DeviceType.NV910)]
    SetpointSchedule = 0x0F,

    [EmbryxEnumValueMetadata("Monitor Only", "", jsonName: "monitorOnly")]
    [DeviceCompatibility(DeviceType.NGC30_Module)]
    MonitorOnly = 0x10,

    [EmbryxEnumValueMetadata("Voltage", "", jsonName: "Voltage")]
    [DeviceCompatibility(DeviceType.NGC30_Module)]
    Voltage = 0x11,

    /// <summary>
    /// This is the only member in this enum with a positional third argument. Its value, 11,
    /// matches the one PASC_Mech carries in CircuitPowerStateSetting.
    /// </summary>
    [EmbryxEnumValueMetadata("PASC Mech", "Proportional Ambient Contactor", 11, jsonName: "PASC_Mech")]
    [DeviceCompatibility(DeviceType.NV920)]
    PASC_Mech = 0x12,     // (Proportional Ambient Mechanical)

    #region TL920 (Local Panel)

    [EmbryxEnumValueMetadata("Ambient On/Off", "Ambient on-off control", jsonName: "ambientOnOff")]
    [DeviceCompatibility(DeviceType.GenesisDuo | DeviceType.GenesisDuoWithLimiter)]
    AmbientOnOff = 0x15,

    #endregion //TL920 (Local Panel)

    #region T2000  
    /// <summary>
    /// The three T2000 members take 0x16 to 0x18. Every byte from 0x00 to 0x18 is used, so the next
    /// free value is 0x19. C# accepts duplicate enum values without error, so reusing a taken byte
    /// would silently make two members the same value.
    /// </summary>
    [EmbryxEnumValueMetadata("Proportional Ambient SSR", "PASC control by solid state relay")]
    [DeviceCompatibility(DeviceType.T2000)]
    ProportionalAmbientSSR = 0x16,

    [EmbryxEnumValueMetadata("Deadband", "Controller performs no limiting functions (switch limiting, circuit breaker limiting, power limiting)")]
    [DeviceCompatibility(DeviceType.T2000)]
    Deadband = 0x17,

    [EmbryxEnumValueMetadata("Proportional Ambient Contactor", "PASC control by mechanical contactor")]
    [DeviceCompatibility(DeviceType.T2000)]
    ProportionalAmbientContactor = 0x18,
    #endregion //T2000
}
