using Galvinia.TraceNetCloud.Dalrevik.Attributes;

namespace Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings.Values;

/// <summary>
/// Circuit power state as one byte on the wire. Values fall in bands by group: temperature control
/// up to 0x40, power supervising from 0x46, ambient supervising from 0x50, dual supervising from
/// 0x5A, and 0xFF for an unknown state. A new value belongs in its group's band so the groups stay
/// apart.
/// </summary>
public enum CircuitPowerStateSetting : byte
{
    #region Temperature Control

    /// <summary>
    /// Enabled carries no third metadata argument, unlike most values here. Disabled, one of the
    /// two states whose compatibility matches this one's, passes 1.
    /// </summary>
    [EmbryxEnumValueMetadata("Enabled", "Circuit is enabled.")]
    [DeviceCompatibility(DeviceType.TC101 | DeviceType.TC202 | DeviceType.TCM2 | DeviceType.TCM18 | DeviceType.DCM |
                         DeviceType.GenesisPanel485 | DeviceType.NGC30_Module | DeviceType.TS101 | DeviceType.TS202 |
                         DeviceType.GenesisDuo | DeviceType.GenesisDuoWithLimiter | DeviceType.Limiter)]
    Enabled = 0x00,

    /// <summary>
    /// Values marked DeviceType.None match no controller model. They remain so that bytes a device
    /// reports can still be decoded and shown.
    /// </summary>
    [EmbryxEnumValueMetadata("Powered On", "Circuit is enabled and active.", 2)]
    [DeviceCompatibility(DeviceType.None)]
    Enabled_on = 0x01,

    [EmbryxEnumValueMetadata("Powered Off", "Circuit is enabled and inactive.", 2)]
    [DeviceCompatibility(DeviceType.None)]
    Enabled_off = 0x02,

    [EmbryxEnumValueMetadata("Starting Up", "Circuit is enabled and starting up.", 2)]
    [DeviceCompatibility(DeviceType.None)]
    Enabled_inStartup = 0x03,

    [EmbryxEnumValueMetadata("Disabled", "Circuit is disabled.", 1)]
    [DeviceCompatibility(DeviceType.TC101 | DeviceType.TC202 | DeviceType.TCM2 | DeviceType.TCM18 | DeviceType.DCM |
                         DeviceType.GenesisPanel485 | DeviceType.NGC30_Module | DeviceType.TS101 | DeviceType.TS202 |
                         DeviceType.GenesisDuo | DeviceType.GenesisDuoWithLimiter | DeviceType.Limiter)]
    Disabled = 0x0A,

    [EmbryxEnumValueMetadata("Tripped", "Circuit is tripped.", 2)]
    [DeviceCompatibility(DeviceType.None)]
    Tripped = 0x14,

    [EmbryxEnumValueMetadata("Forced On", "Circuit is set to forced-on.", 2)]
    [DeviceCompatibility(DeviceType.TCM2 | DeviceType.TCM18 | DeviceType.DCM | DeviceType.GenesisPanel485 |
                         DeviceType.GenesisDuo | DeviceType.GenesisDuoWithLimiter | DeviceType.Limiter)]
    ForcedOn = 0x1E,

    /// <summary>
    /// The third metadata argument climbs by one from here down through PASC SSR, at 12. Forced On,
    /// Tripped and the Enabled sub-states reuse 2 instead, so that argument is not unique.
    /// </summary>
    [EmbryxEnumValueMetadata("Forced Off", "Circuit is set to forced-off.", 3)]
    [DeviceCompatibility(DeviceType.TCM2 | DeviceType.TCM18 | DeviceType.DCM | DeviceType.GenesisPanel485 |
                         DeviceType.GenesisDuo | DeviceType.GenesisDuoWithLimiter | DeviceType.Limiter)]
    ForcedOff = 0x1F,

    [EmbryxEnumValueMetadata("Hardware Forced On", "Circuit is set to forced-on by hardware.", 4)]
    [DeviceCompatibility(DeviceType.HTC | DeviceType.HTC3)]
    HardwareForcedOn = 0x20,

    [EmbryxEnumValueMetadata("Hardware Forced Off", "Circuit is set to forced-off by hardware.", 5)]
    [DeviceCompatibility(DeviceType.HTC | DeviceType.HTC3)]
    HardwareForcedOff = 0x21,

    [EmbryxEnumValueMetadata("Spare", "Circuit is set to spare mode.", 6)]
    [DeviceCompatibility(DeviceType.None)]
    Spare = 0x28,

    /// <summary>
    /// The description is the same text as Spare's, so Load Shed and Spare show the same
    /// description and differ only in their display name.
    /// </summary>
    [EmbryxEnumValueMetadata("Load Shed", "Circuit is set to spare mode.", 7)]
    [DeviceCompatibility(DeviceType.None)]
    LoadShed = 0x32,

    /// <summary>
    /// From here to 0x40 the values name control methods rather than power states, and only HTC and
    /// HTC3 models accept them. ControlMethodSetting holds its own values with the same names but
    /// different bytes.
    /// </summary>
    [EmbryxEnumValueMetadata("Proportional", "Proportional control method.", 8)]
    [DeviceCompatibility(DeviceType.HTC | DeviceType.HTC3)]
    Proportional = 0x3C,

    [EmbryxEnumValueMetadata("On/Off Mech", "On/Off control (Mechanical Relay)", 9)]
    [DeviceCompatibility(DeviceType.HTC | DeviceType.HTC3)]
    OnOff_Mech = 0x3D,

    [EmbryxEnumValueMetadata("On/Off SSR", "On/Off control (SSR)", 10)]
    [DeviceCompatibility(DeviceType.HTC | DeviceType.HTC3)]
    OnOff_SSR = 0x3E,

    [EmbryxEnumValueMetadata("PASC Mech", "Proportional Ambient Sensing control(Mechanical Relay)", 11)]
    [DeviceCompatibility(DeviceType.HTC | DeviceType.HTC3)]
    PASC_Mech = 0x3F,

    [EmbryxEnumValueMetadata("PASC SSR", "Proportional Ambient Sensing control (SSR)", 12)]
    [DeviceCompatibility(DeviceType.HTC | DeviceType.HTC3)]
    PASC_SSR = 0x40,
    #endregion // Temperature Control

    #region Power Supervising
    /// <summary>
    /// Each supervising group's third metadata argument matches its byte value in decimal, for
    /// example 0x46 = 70 and 0x5A = 90.
    /// </summary>
    [EmbryxEnumValueMetadata("Enabled PS", "Circuit is enabled.", 70)]
    [DeviceCompatibility(DeviceType.TC1818_All)]
    EnabledPS = 0x46,

    [EmbryxEnumValueMetadata("Forced On PS", "Circuit is enabled.", 71)]
    [DeviceCompatibility(DeviceType.TC1818_All)]
    ForcedOnPS = 0x47,

    [EmbryxEnumValueMetadata("Disabled PS", "Circuit is Disabled.", 72)]
    [DeviceCompatibility(DeviceType.TC1818_All)]
    DisabledPS = 0x48,

    /// <summary>
    /// The trailing comma sits after #endregion, so moving the region markers leaves the enum's
    /// syntax unchanged.
    /// </summary>
    [EmbryxEnumValueMetadata("Tripped PS", "Circuit is Tripped.", 73)]
    [DeviceCompatibility(DeviceType.None)]
    TrippedPS = 0x49
    #endregion // Power Supervising
    ,

    #region Ambient Supervising
    [EmbryxEnumValueMetadata("Enabled Ambient", "Circuit is enabled.", 80)]
    [DeviceCompatibility(DeviceType.TC1818_All)]
    EnabledAmbient = 0x50,

    [EmbryxEnumValueMetadata("Forced On Ambient", "Circuit is enabled.", 81)]
    [DeviceCompatibility(DeviceType.TC1818_All)]
    ForcedOnAmbient = 0x51,

    [EmbryxEnumValueMetadata("Disabled Ambient", "Circuit is Disabled.", 82)]
    [DeviceCompatibility(DeviceType.TC1818_All)]
    DisabledAmbient = 0x52,

    [EmbryxEnumValueMetadata("Tripped Ambient", "Circuit is Tripped.", 83)]
    [DeviceCompatibility(DeviceType.None)]
    TrippedAmbient = 0x53
    #endregion // Ambient Supervising
    ,

    #region Dual Supervising
    [EmbryxEnumValueMetadata("Enabled Dual", "Circuit is enabled.", 90)]
    [DeviceCompatibility(DeviceType.TC1818_All)]
    EnabledDual = 0x5A,

    [EmbryxEnumValueMetadata("Forced On Dual", "Circuit is enabled.", 91)]
    [DeviceCompatibility(DeviceType.TC1818_All)]
    ForcedOnDual = 0x5B,

    [EmbryxEnumValueMetadata("Disabled Dual", "Circuit is Disabled.", 92)]
    [DeviceCompatibility(DeviceType.TC1818_All)]
    DisabledDual = 0x5C,

    [EmbryxEnumValueMetadata("Tripped Dual", "Circuit is Tripped.", 93)]
    [DeviceCompatibility(DeviceType.None)]
    TrippedDual = 0x5D,
    #endregion // Dual Supervising    

    /// <summary>
    /// Invalid is hidden from UI selection yet listed for HTC and HTC3. An HTC device can report
    /// it, but a user cannot choose it.
    /// </summary>
    [EmbryxEnumValueMetadata("INVALID", "Invalid or unknown setting")]
    [HideInUISelection]
    [DeviceCompatibility(DeviceType.HTC | DeviceType.HTC3)]
    Invalid = 0xFF,
}
