/*
 * Gives each circuit power state a one-byte code, with a display label, a description, an optional
 * number and the device models it applies to. All of that data sits in attributes, so the enum has
 * no logic of its own. The DeviceType flags are combined with | so that one attribute names
 * several models. Many members list only DeviceType.None. The bands have gaps, and casting a gap
 * byte such as 0x05 to this type still works, but Enum.IsDefined returns false for it.
 */
using Galvinia.TraceNetCloud.Dalrevik.Attributes;

namespace Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings.Values;

/// <summary>
/// Circuit power state as one byte on the wire. Values fall in bands by group: temperature control
/// up to 0x40, power supervising from 0x46, ambient supervising from 0x50, dual supervising from
/// 0x5A, circuit status from 0xA0, and 0xFF for an unknown state. A new value belongs in its
/// group's band so the groups stay apart.
/// </summary>
public enum CircuitPowerStateSetting : byte
{
    #region Temperature Control

    /// <summary>
    /// Zero is the enum's default, so default(CircuitPowerStateSetting) or an unset field reads as
    /// Enabled, not Invalid. Its metadata has no third argument, unlike Disabled and the other
    /// members in this band.
    /// </summary>
    [EmbryxEnumValueMetadata("Enabled", "Circuit is enabled.")]
    [DeviceCompatibility(DeviceType.TC101 | DeviceType.TC202 | DeviceType.TCM2 | DeviceType.TCM18 | DeviceType.DCM |
                         DeviceType.GenesisPanel485 | DeviceType.NGC30_Module | DeviceType.TS101 | DeviceType.TS202 |
                         DeviceType.GenesisDuo | DeviceType.GenesisDuoWithLimiter | DeviceType.Limiter)]
    Enabled = 0x00,

    /// <summary>
    /// This member and the next two fill 0x01 to 0x03. Like Tripped and Forced On, all three carry
    /// 2 as the third metadata argument, so that number is not unique within this band.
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

    /// <summary>
    /// The third argument is 1 while the byte is 0x0A (10), so in this band it is a small running
    /// number, not the byte in decimal as it is in the supervising and status bands.
    /// </summary>
    [EmbryxEnumValueMetadata("Disabled", "Circuit is disabled.", 1)]
    [DeviceCompatibility(DeviceType.TC101 | DeviceType.TC202 | DeviceType.TCM2 | DeviceType.TCM18 | DeviceType.DCM |
                         DeviceType.GenesisPanel485 | DeviceType.NGC30_Module | DeviceType.TS101 | DeviceType.TS202 |
                         DeviceType.GenesisDuo | DeviceType.GenesisDuoWithLimiter | DeviceType.Limiter)]
    Disabled = 0x0A,

    /// <summary>
    /// 0x14 (20) sits between Disabled at 0x0A and Forced On at 0x1E, which leaves 0x15 to 0x1D
    /// unnamed.
    /// </summary>
    [EmbryxEnumValueMetadata("Tripped", "Circuit is tripped.", 2)]
    [DeviceCompatibility(DeviceType.None)]
    Tripped = 0x14,

    /// <summary>
    /// Forced On and Forced Off take the adjacent bytes 0x1E and 0x1F and share one device list.
    /// That list is shorter than the one on Enabled and Disabled: TC101, TC202, NGC30_Module, TS101
    /// and TS202 are not in it.
    /// </summary>
    [EmbryxEnumValueMetadata("Forced On", "Circuit is set to forced-on.", 2)]
    [DeviceCompatibility(DeviceType.TCM2 | DeviceType.TCM18 | DeviceType.DCM | DeviceType.GenesisPanel485 |
                         DeviceType.GenesisDuo | DeviceType.GenesisDuoWithLimiter | DeviceType.Limiter)]
    ForcedOn = 0x1E,

    [EmbryxEnumValueMetadata("Forced Off", "Circuit is set to forced-off.", 3)]
    [DeviceCompatibility(DeviceType.TCM2 | DeviceType.TCM18 | DeviceType.DCM | DeviceType.GenesisPanel485 |
                         DeviceType.GenesisDuo | DeviceType.GenesisDuoWithLimiter | DeviceType.Limiter)]
    ForcedOff = 0x1F,

    /// <summary>
    /// The hardware-forced pair at 0x20 and 0x21 directly follows Forced Off and lists only HTC and
    /// HTC3, as do the control-method members from 0x3C up.
    /// </summary>
    [EmbryxEnumValueMetadata("Hardware Forced On", "Circuit is set to forced-on by hardware.", 4)]
    [DeviceCompatibility(DeviceType.HTC | DeviceType.HTC3)]
    HardwareForcedOn = 0x20,

    [EmbryxEnumValueMetadata("Hardware Forced Off", "Circuit is set to forced-off by hardware.", 5)]
    [DeviceCompatibility(DeviceType.HTC | DeviceType.HTC3)]
    HardwareForcedOff = 0x21,

    /// <summary>
    /// Spare (0x28) and Load Shed (0x32) list only DeviceType.None, and their third arguments, 6
    /// and 7, continue the running count.
    /// </summary>
    [EmbryxEnumValueMetadata("Spare", "Circuit is set to spare mode.", 6)]
    [DeviceCompatibility(DeviceType.None)]
    Spare = 0x28,

    [EmbryxEnumValueMetadata("Load Shed", "Circuit is set to spare mode.", 7)]
    [DeviceCompatibility(DeviceType.None)]
    LoadShed = 0x32,

    /// <summary>
    /// Proportional through PASC SSR fill 0x3C to 0x40 with third arguments 8 to 12. Since 0x40 is
    /// the top of this band, a new temperature control value must use a free byte below it.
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
    /// The enabled, forced-on and disabled power supervising states list only TC1818_All, and their
    /// third argument equals the byte; for example, 0x46 is 70.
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
    /// TrippedPS has no comma of its own; the comma that separates it stands after #endregion. A
    /// member added after it inside this region therefore needs a comma written after TrippedPS.
    /// </summary>
    [EmbryxEnumValueMetadata("Tripped PS", "Circuit is Tripped.", 73)]
    [DeviceCompatibility(DeviceType.None)]
    TrippedPS = 0x49
    #endregion // Power Supervising
    ,

    #region Ambient Supervising
    /// <summary>
    /// Ambient supervising repeats the power supervising pattern ten higher: 0x50 to 0x53, third
    /// arguments 80 to 83, and a tripped state that lists only DeviceType.None.
    /// </summary>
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
    /// <summary>
    /// Dual supervising follows at 0x5A to 0x5D (90 to 93). Unlike the two groups above, its last
    /// member carries its own comma.
    /// </summary>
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

    #region Circuit Status
    /// <summary>
    /// States the web UI shows on the circuit status button. No model is offered them as options;
    /// the third metadata argument is the byte value in decimal, as in the supervising groups.
    /// </summary>
    [EmbryxEnumValueMetadata("On", "Circuit is on.", 160)]
    [DeviceCompatibility(DeviceType.None)]
    On = 0xA0,

    [EmbryxEnumValueMetadata("Power On", "Circuit is powered on.", 161)]
    [DeviceCompatibility(DeviceType.None)]
    PowerOn = 0xA1,

    [EmbryxEnumValueMetadata("Auto Heat", "Circuit heats automatically.", 162)]
    [DeviceCompatibility(DeviceType.None)]
    AutoHeat = 0xA2,

    [EmbryxEnumValueMetadata("On Override", "Circuit is on by override.", 163)]
    [DeviceCompatibility(DeviceType.None)]
    OnOverride = 0xA3,

    [EmbryxEnumValueMetadata("On Forced", "Circuit is forced on.", 164)]
    [DeviceCompatibility(DeviceType.None)]
    OnForced = 0xA4,

    [EmbryxEnumValueMetadata("On Manual", "Circuit is on manually.", 165)]
    [DeviceCompatibility(DeviceType.None)]
    OnManual = 0xA5,

    [EmbryxEnumValueMetadata("On Automatic", "Circuit is on automatically.", 166)]
    [DeviceCompatibility(DeviceType.None)]
    OnAutomatic = 0xA6,

    [EmbryxEnumValueMetadata("On Schedule", "Circuit is on by schedule.", 167)]
    [DeviceCompatibility(DeviceType.None)]
    OnSchedule = 0xA7,

    [EmbryxEnumValueMetadata("On Remote", "Circuit is on remotely.", 168)]
    [DeviceCompatibility(DeviceType.None)]
    OnRemote = 0xA8,

    [EmbryxEnumValueMetadata("On Test", "Circuit is on for a test.", 169)]
    [DeviceCompatibility(DeviceType.None)]
    OnTest = 0xA9,

    [EmbryxEnumValueMetadata("On Digital", "Circuit is on by digital input.", 170)]
    [DeviceCompatibility(DeviceType.None)]
    OnDigital = 0xAA,

    [EmbryxEnumValueMetadata("On IoT", "Circuit is on by IoT.", 171)]
    [DeviceCompatibility(DeviceType.None)]
    OnIot = 0xAB,

    [EmbryxEnumValueMetadata("On Cloud", "Circuit is on by cloud.", 172)]
    [DeviceCompatibility(DeviceType.None)]
    OnCloud = 0xAC,

    /// <summary>
    /// Float states start a new run at 0xB0, leaving 0xAD to 0xAF unnamed after On Cloud. The third
    /// argument is still the byte in decimal; 0xB0 is 176.
    /// </summary>
    [EmbryxEnumValueMetadata("Float", "Circuit is floating.", 176)]
    [DeviceCompatibility(DeviceType.None)]
    Float = 0xB0,

    [EmbryxEnumValueMetadata("Float Digital", "Circuit is floating by digital input.", 177)]
    [DeviceCompatibility(DeviceType.None)]
    FloatDigital = 0xB1,

    [EmbryxEnumValueMetadata("Float IoT", "Circuit is floating by IoT.", 178)]
    [DeviceCompatibility(DeviceType.None)]
    FloatIot = 0xB2,

    [EmbryxEnumValueMetadata("Float Cloud", "Circuit is floating by cloud.", 179)]
    [DeviceCompatibility(DeviceType.None)]
    FloatCloud = 0xB3,

    /// <summary>
    /// The Off states and Power Cycle take 0xB8 to 0xBB, after a gap from 0xB4 to 0xB7.
    /// </summary>
    [EmbryxEnumValueMetadata("Off Digital", "Circuit is off by digital input.", 184)]
    [DeviceCompatibility(DeviceType.None)]
    OffDigital = 0xB8,

    [EmbryxEnumValueMetadata("Off IoT", "Circuit is off by IoT.", 185)]
    [DeviceCompatibility(DeviceType.None)]
    OffIot = 0xB9,

    [EmbryxEnumValueMetadata("Off Cloud", "Circuit is off by cloud.", 186)]
    [DeviceCompatibility(DeviceType.None)]
    OffCloud = 0xBA,

    [EmbryxEnumValueMetadata("Power Cycle", "Circuit is power cycling.", 187)]
    [DeviceCompatibility(DeviceType.None)]
    PowerCycle = 0xBB,

    /// <summary>
    /// Trip and error states run from 0xC0 (192) to 0xC6 (198), the highest named status value
    /// below Invalid.
    /// </summary>
    [EmbryxEnumValueMetadata("Over Current Trip", "Circuit tripped on over current.", 192)]
    [DeviceCompatibility(DeviceType.None)]
    OverCurrentTrip = 0xC0,

    [EmbryxEnumValueMetadata("Ground Fault Trip", "Circuit tripped on ground fault.", 193)]
    [DeviceCompatibility(DeviceType.None)]
    GroundFaultTrip = 0xC1,

    [EmbryxEnumValueMetadata("Trip Digital", "Circuit tripped by digital input.", 194)]
    [DeviceCompatibility(DeviceType.None)]
    TripDigital = 0xC2,

    [EmbryxEnumValueMetadata("Trip IoT", "Circuit tripped by IoT.", 195)]
    [DeviceCompatibility(DeviceType.None)]
    TripIot = 0xC3,

    [EmbryxEnumValueMetadata("Trip Cloud", "Circuit tripped by cloud.", 196)]
    [DeviceCompatibility(DeviceType.None)]
    TripCloud = 0xC4,

    [EmbryxEnumValueMetadata("Contactor Error", "Circuit contactor error.", 197)]
    [DeviceCompatibility(DeviceType.None)]
    ContactorError = 0xC5,

    [EmbryxEnumValueMetadata("Sensor Error", "Circuit sensor error.", 198)]
    [DeviceCompatibility(DeviceType.None)]
    SensorError = 0xC6,
    #endregion // Circuit Status

    /// <summary>
    /// 0xFF is the largest byte value and lies above every band. This member alone carries
    /// HideInUISelection, its metadata has no third argument, and it lists only HTC and HTC3.
    /// </summary>
    [EmbryxEnumValueMetadata("INVALID", "Invalid or unknown setting")]
    [HideInUISelection]
    [DeviceCompatibility(DeviceType.HTC | DeviceType.HTC3)]
    Invalid = 0xFF,
}
