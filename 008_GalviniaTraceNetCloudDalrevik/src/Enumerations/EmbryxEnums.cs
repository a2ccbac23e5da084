/*
 * Defines device, registration, circuit, sensor, model, casing, ECM-configuration and
 * firmware-property enumerations. Two 64-bit flags enums encode device kinds in different layouts.
 * DeviceType2 pairs a category bit in the top byte with member bits below it, while DeviceType
 * gives each kind its own bit and groups kinds with OR masks. The byte enums give their members
 * explicit numbers.
 */
using System;

namespace Galvinia.TraceNetCloud.Dalrevik.Enumerations;

/// <summary>
/// Bits 63 down to 56 are the categories Tenants, Areas, Networks, NativeDevices, Panels,
/// Controllers, Circuits and Sensors. Each member ORs its category bit with low bits; for example,
/// TC101 = 0x0400000000000001 is Controllers bit 58 plus 1. Low bits repeat across categories
/// (Site, Bridge, NGC40Panel, TC101 and Circuit all end in 1), so they identify a kind only
/// together with the category bit.
/// </summary>
[Flags]
public enum DeviceType2 : ulong
{
    None = 0,
    Tenants = 9223372036854775808,
    Areas = 4611686018427387904,
    Networks = 2305843009213693952,
    NativeDevices = 1152921504606846976,
    Panels = 576460752303423488,
    Controllers = 288230376151711744,
    Circuits = 144115188075855872,
    Sensors = 72057594037927936,

    Site = 0x4000000000000001,
    Location = 0x4000000000000002,

    Bridge = 0x1000000000000001,
    Bonefish = Bridge,
    Gateway = 0x1000000000000002,
    Swordfish = Gateway,

    /// <summary>
    /// 0x3_FFFF_FFFF_FFFF sets the low 50 bits, so each All mask is its category bit plus every
    /// member bit. RtdPod &amp; AllPanels equals RtdPod, but TC101 &amp; AllPanels leaves only 1.
    /// </summary>
    AllNativeDevices = NativeDevices | 0x3_FFFF_FFFF_FFFF,

    NGC40Panel = 0x800000000000001,
    NGC30Panel = 0x800000000000002,
    NVentPanel = 0x800000000000004,
    Panel = 0x800000000000008,
    GenesisPanel = 0x800000000000010,
    GenesisPanel_485 = 0x800000000000020,
    AccutronPanel = 0x800000000000040,
    GenesisDuoPanel = 0x800000000000080,
    RtdPod = 0x800000000000100,
    AllPanels = Panels | 0x3_FFFF_FFFF_FFFF,

    TC101 = 0x400000000000001,
    TC201 = 0x400000000000002,
    TC202 = 0x400000000000004,
    TC1818 = 0x400000000000008,
    TC1818_SR = 0x400000000000010,
    TC1818_All = TC1818 | TC1818_SR,
    ECM_C = 0x400000000000020,
    ECM_CL = 0x400000000000040,
    ECM_CH = 0x400000000000080,
    ECM_L = 0x400000000000100,
    /// <summary>
    /// ORing four controller values keeps one Controllers bit and gives 0x20 | 0x40 | 0x80 | 0x100
    /// = 0x1E0 below it.
    /// </summary>
    ECM = ECM_C | ECM_L | ECM_CL | ECM_CH,
    TCM2 = 0x400000000000200,
    TCM18 = 0x400000000000400,
    DCM = 0x400000000000800,
    LegacyControllers = TCM18 | TCM2 | TC1818 | TC1818_SR | TC202 | TC101 | TC201,
    T2000 = 0x400000000002000,
    HTC = 0x400000000004000,
    HTC3 = 0x400000000008000,
    NV910 = 0x400000000010000,
    NV920 = 0x400000000020000,
    NGC30_Module = 0x400000000040000,

    TS101 = 0x400000000080000,
    TS202 = 0x400000000100000,
    TS366 = 0x400000000200000,
    AS_TS366 = 0x400000000400000,
    TS566 = 0x400000000800000,

    GenesisDuo = 0x400000001000000,
    GenesisDuoWithLimiter = 0x400000002000000,
    Limiter = 0x400000004000000,

    GalviniaControllers = TC101 | TC201 | TC202 | TC1818_All | ECM | TCM2 | TCM18 | DCM | GenesisDuo | GenesisDuoWithLimiter,
    NVentControllers = HTC | HTC3 | NV910 | NV920 | NGC30_Module,
    AllControllers = Controllers | 0x3_FFFF_FFFF_FFFF,

    Circuit = 0x200000000000001,
    AllCircuits = Circuits | 0x3_FFFF_FFFF_FFFF,

    /// <summary>
    /// Addition equals OR here because Sensors has no low bits; for example, RTD is 2^56 + 8.
    /// </summary>
    Current = Sensors + 2,
    GroundCurrent = Sensors + 4,
    RTD = Sensors + 8,
    WirelessRTD = Sensors + 16,
    AllDevices = 0xFFFFFFFFFFFFFFFF
}

/// <summary>
/// Note: Attributes can't be applied here because the DeviceType is also aliased in EmbryxInfoReader
/// </summary>
[Flags]
public enum DeviceType : ulong
{
    /// <summary>
    /// Controller kinds use bits 0 to 49. Bit 50 is SteamPanel, 51 is Circuit, 53 to 60 hold the
    /// other panels, 61 is Bridge, 62 is Location and 63 is Gateway. Unlike DeviceType2 there are
    /// no category bits, so a shared name has a different number in each enum: TC101 is 1 here but
    /// 0x0400000000000001 in DeviceType2.
    /// </summary>
    None = 0,
    TC101 = 0b1,
    TC201 = 0b1 << 1,
    TC202 = 0b1 << 2,
    TC1818 = 0b1 << 3,
    TC1818_SR = 0b1 << 4,
    TC1818_All = TC1818 | TC1818_SR,
    ECM_C = 0b1 << 5,
    ECM_CL = 0b1 << 6,
    ECM_CH = 0b1 << 7,
    ECM_L = 0b1 << 8,
    ECM = ECM_C | ECM_L | ECM_CL | ECM_CH,
    TCM2 = 0b1 << 9,
    TCM18 = 0b1 << 10,
    DCM = 0b1 << 12,
    GenesisPanel485 = 0b1 << 13,
    LegacyControllers = TCM18 | TCM2 | TC1818 | TC1818_SR | TC202 | TC101 | TC201,

    T2000 = 0b1 << 20,

    HTC = 0b1 << 21,

    HTC3 = 0b1 << 22,

    NV910 = 0b1 << 30,

    /// <summary>
    /// From bit 31 on, the literal must be ulong. 0b1 &lt;&lt; 31 is a negative int constant that
    /// cannot convert to ulong, and an int shift by 32 or more wraps its count, so 0b1 &lt;&lt; 32
    /// would equal 1 and collide with TC101.
    /// </summary>
    NV920 = 0b1UL << 31,

    NGC30_Module = 0b1UL << 32,

    TS101 = 0b1UL << 33,

    TS202 = 0b1UL << 34,

    TS366 = 0b1UL << 35,

    AS_TS366 = 0b1UL << 36,

    TS566 = 0b1UL << 37,

    SteamController = 0b1UL << 49,

    /// <summary>
    /// Uses GenesisDuo and GenesisDuoWithLimiter, declared further down, which C# allows inside an
    /// enum; Limiter is not part of this mask.
    /// </summary>
    GalviniaControllers = TC101 | TC201 | TC202 | TC1818_All | ECM | TCM2 | TCM18 | DCM | GenesisDuo | GenesisDuoWithLimiter,

    NVentControllers = HTC | HTC3 | NV910 | NV920 | NGC30_Module,

    GenesisDuo = 0b1UL << 38,

    GenesisDuoWithLimiter = 0b1UL << 39,

    Limiter = 0b1UL << 40,

    /// <summary>
    /// Further controller kinds the domain creates, converts to or reads back; they take free bits
    /// below 50, so AllControllers covers them.
    /// </summary>
    Genesis = 0b1 << 14,
    Blueprint = 0b1 << 15,
    Lambda = 0b1 << 16,
    T1PASSTHRU = 0b1 << 17,
    CALDERON = 0b1 << 18,
    InstrumentationController = 0b1 << 19,

    // ECM and TC1818 kinds as chosen when a controller is created
    EcmType = 0b1 << 23,
    EcmType_4_CTRL = 0b1 << 24,
    EcmType_8_CTRL = 0b1 << 25,
    EcmType_4R = 0b1 << 26,
    TC18_8 = 0b1 << 27,
    TC18_16 = 0b1 << 28,
    TC1818_9 = 0b1 << 29,
    TC1818_6 = 0b1UL << 41,

    // ECM kinds as stored by their sensor configuration
    ECM_SINGLE_SENSOR = 0b1UL << 42,
    ECM_SINGLE_SENSOR_2_NONPID = 0b1UL << 43,
    ECM_SINGLE_SENSOR_PID = 0b1UL << 44,
    ECM_MULTI_SENSOR = 0b1UL << 45,

    /// <summary>
    /// Controllers whose alarms need human intervention.
    /// </summary>
    CurrentSignControllers = 0b1UL << 46,

    /// <summary>
    /// Controller whose temperature gauge shows a maximum.
    /// </summary>
    Kapillar = 0b1UL << 47,

    /// <summary>
    /// Starts in 2021.1
    /// </summary>
    DTM = 0b1 << 11,

    /// <summary>
    /// The low 50 bits; the highest controller bit, SteamController, is bit 49, so every controller
    /// kind falls inside.
    /// </summary>
    AllControllers = 0x3_FFFF_FFFF_FFFF,

    /// <summary>
    /// both start in 2023.1
    /// </summary>
    Circuit = 0b1UL << 51,
    AllCircuits = Circuit,

    //Starts R2021.4
    NGC40Panel = 0b1UL << 56,

    NGC30Panel = 0b1UL << 57,

    NVentPanel = 0b1UL << 58,

    Panel = 0b1UL << 59,

    GenesisPanel = 0b1UL << 60,

    AccutronPanel = 0b1UL << 55,

    GenesisDuoPanel = 0b1UL << 54,

    SteamPanel = 0b1UL << 50,

    /// <summary>
    /// Starts in 2024.1
    /// </summary>
    RtdPod = 0b1UL << 53,

    /// <summary>
    /// Panel bits are not contiguous (SteamPanel is bit 50, the rest 53 to 60), so the mask names
    /// each one.
    /// </summary>
    AllPanels = Panel | NGC40Panel | NGC30Panel | NVentPanel | GenesisPanel | AccutronPanel | GenesisDuoPanel | RtdPod | SteamPanel,

    //starts in 2020.4
    Bridge = 0b1UL << 61,
    Bonefish = Bridge,

    /// <summary>
    /// Not a bit of its own but TC202 | TC1818_SR | ECM_C = 4 + 16 + 32 = 52.
    /// HasFlag(VirtualBridge) therefore holds for any value containing all three controller bits.
    /// </summary>
    VirtualBridge = TC202 | TC1818_SR | ECM_C,

    //starts in 2021.1
    Gateway = 0b1UL << 63,
    Swordfish = Gateway,

    /// <summary>
    /// Covers bits 61 and 63 only; Location, at bit 62, is outside this mask.
    /// </summary>
    AllNativeDevices = Bridge | Gateway,

    /// <summary>Reserved for special App specific implementation. Uesd by Swordfish in EmbryxMsg context. Valid changed context.</summary>
    Location = 0b1UL << 62,

    /// <summary>Reserved for special App specific implementation. Uesd by Swordfish in EmbryxMsg context. Invalid changed context.</summary>
    Site = Gateway,

    AllDevices = 0xFFFFFFFFFFFFFFFF
}

/// <summary>
/// Statuses fall in numeric bands: 0 to 3, then 10 and 11, then 20 to 22. Implicit members continue
/// from the last explicit value, giving TimedOut = 11, RemovalTimedOut = 21 and Removed = 22.
/// </summary>
public enum DeviceRegistrationStatus : byte
{
    NotRegistered,
    Registered,
    /// <summary>
    /// Registration requested again and not yet confirmed.
    /// </summary>
    Pending = 2,
    Configured = 3,
    Failed = 10,
    TimedOut,
    Removing = 20,
    RemovalTimedOut,
    Removed
}

/// <summary>
/// Explicit byte values fix each member's number regardless of declaration order.
/// </summary>
public enum CircuitType : byte
{
    Heater_SSR = 0,
    Heater_mechanicalRelay = 1,
    Relay = 2,
    Limiter = 3
}

public enum SensorType : byte
{
    Temperature_line = 0,
    Temperature_ambient = 1,
    Current = 2,
    GroundCurrent = 3,
    Voltage = 4,
    Snow = 5
}

/// <summary>
/// None = 0 means no model; the six models are numbered 1 to 6.
/// </summary>
public enum DuoModel : byte
{
    None = 0,
    GNDSSTCZ = 1,
    GNDSLTCZ = 2,
    GNDMMTCZ = 3,
    GNDSS0CZ = 4,
    GNDSL0CZ = 5,
    GNDMM00Z = 6
}

/// <summary>
/// Values 0 to 8; EmbryxSettingMetadataAttribute defaults ConfigCasing to AllLower = 1.
/// </summary>
public enum StringCasing : byte
{
    Ignore = 0,
    AllLower = 1,
    AllUpper = 2,
    Camel = 3,
    Pascal = 4,
    LowerSnake = 5,
    UpperSnake = 6,
    PascalSnake = 7,
    CamelSnake = 8
}

/// <summary>
/// Values 0 to 13, with None as 0.
/// </summary>
public enum EcmConfiguration : byte
{
    None = 0,
    C = 1,
    L = 2,
    CL = 3,
    CH = 4,
    TwoCircuits = 5,
    TwoCircuitsWithBypass = 6,
    TwoCircuitsWithDualBypass = 7,
    FourCircuitsWithReflow = 8,
    Duo = 9,
    SingleSensor = 10,
    SingleSensor2Nonpid = 11,
    SingleSensorPid = 12,
    MultiSensor = 13
}

public enum EmbryxFirmwareProperty
{
    Version = 0,
    Date = 1
}
