/*
 * Lists the panel settings that can be read or written as ushort values, and most of them reuse
 * the P number from their summary (P504 becomes 504). Each member carries EmbryxSettingMetadata
 * and DeviceCompatibility. The metadata gives where the value is kept (a parent key such as
 * "settings", "tests" or "info" plus a dotted delegate key, or a flat name for gateway entries),
 * its label, display position, category, permission, level and value type. DeviceCompatibility
 * ties each member to a device type, and hysteresis and loop-start entries are tagged
 * DeviceType.None. Declaration order is not numeric order, and anything that casts these members
 * sees only the number.
 */
using Galvinia.TraceNetCloud.Dalrevik.Attributes;

namespace Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;

/// <summary>
/// This enumeration represents the complete set of Genesis Panel properties/settings that can be read/updated in
/// a Genesis Panel.
/// </summary>
public enum EmbryxPanelSetting : ushort
{
    #region Identification/Configuration Properties/Settings
    /// <summary>
    /// P300 Configuration/Settings name
    /// </summary>
    [EmbryxSettingMetadata("settings",
        "name",
       null,
       StringCasing.AllLower,
       null,
       0, null,
       SettingCategory.Overview,
       valueType: typeof(string),
       refreshCommandingIndicator: false)]
    [DeviceCompatibility(DeviceType.AllPanels)]
    Name = 300,

    /// <summary>
    /// P504 Configuration/Settings control.dutyCycle
    /// </summary>
    [EmbryxSettingMetadata(
        "settings",
        "control.dutyCycle",
        null,
        StringCasing.AllLower,
        "Mechanical Relay Duty Cycle Time",
        2, null,
        SettingCategory.Control,
        valueType: typeof(int))]
    [DeviceCompatibility(DeviceType.GenesisPanel)]
    ControlDutyCycle = 504,

    /// <summary>
    /// P506 Configuration/Settings startup.delay
    /// </summary>
    [EmbryxSettingMetadata(
        parentKeyName: "settings",
        delegateKeyName: "startup.delay",
        friendlyName: "Start Up Delay",
        displayPosition: 3,
        category: SettingCategory.Control,
        valueType: typeof(int))]
    [DeviceCompatibility(DeviceType.GenesisPanel)]
    StartupDelay = 506,

    /// <summary>
    /// P507 Configuration/Settings startup.delayRemaining
    /// </summary>
    [EmbryxSettingMetadata(
        parentKeyName: "settings",
        delegateKeyName: "startup.delayRemaining",
        friendlyName: "Start Up Delay Remaining",
        displayPosition: 4,
        category: SettingCategory.Control,
        permission: SettingPermission.CanRead)]
    [DeviceCompatibility(DeviceType.GenesisPanel)]
    StartupDelayRemaining = 507,
    #endregion

    #region Current Properties/Settings

    /// <summary>
    /// P512 Configuration/Settings current.alarms.delay
    /// </summary>
    [EmbryxSettingMetadata("settings", "current.alarms.delay", null, StringCasing.AllLower, "High Current Alarm Delay", 1, null, SettingCategory.Current, valueType: typeof(int))]
    [DeviceCompatibility(DeviceType.GenesisPanel)]
    CurrentAlarmsDelay = 512,

    /// <summary>
    /// P513 Configuration/Settings current.maximumAtPowerOff
    /// </summary>
    [EmbryxSettingMetadata("settings", "current.maximumAtPowerOff", null, StringCasing.AllLower, "Max Current With Heater Off", 2, null, SettingCategory.Current, valueType: typeof(decimal))]
    [DeviceCompatibility(DeviceType.GenesisPanel)]
    CurrentMaximumAtPowerOff = 513,

    /// <summary>
    /// P515 Configuration/Settings current.alarms.hysteresis
    /// </summary>
    [EmbryxSettingMetadata("settings", "current.alarms.hysteresis", null, StringCasing.AllLower, "Current Alarm Control Band", 3, null, SettingCategory.Current, SettingPermission.CanRead, valueType: typeof(decimal))]
    [DeviceCompatibility(DeviceType.None)]
    CurrentAlarmsHysteresis = 515,
    #endregion

    #region Ground Current Properties/Settings
    /// <summary>
    /// P521 Configuration/Settings groundCurrent.alarms.tripSamples
    /// </summary>
    [EmbryxSettingMetadata("settings", "groundCurrent.alarms.tripSamples", null, StringCasing.AllLower, "Ground Fault Samples Before Trip", 0, refreshCommandingIndicator: true, category: SettingCategory.GroundCurrent, valueType: typeof(decimal))]
    [DeviceCompatibility(DeviceType.GenesisPanel)]
    GroundCurrentAlarmsTripSamples = 521,

    /// <summary>
    /// P525 Configuration/Settings groundCurrent.alarms.hysteresis
    /// </summary>
    [EmbryxSettingMetadata("settings", "groundCurrent.alarms.hysteresis", null, StringCasing.AllLower, "Ground Current Alarm Control Band", 4, null, SettingCategory.GroundCurrent, SettingPermission.CanRead, valueType: typeof(decimal))]
    [DeviceCompatibility(DeviceType.None)]
    GroundCurrentAlarmsHysteresis = 525,
    #endregion

    #region Temperature Properties/Settings

    /// <summary>
    /// P533 Configuration/Settings temperature.alarms.delay
    /// </summary>
    [EmbryxSettingMetadata("settings", "temperature.alarms.delay", null, StringCasing.AllLower, "Temperature Alarm Delay", 2, null, SettingCategory.Temperature, valueType: typeof(int))]
    [DeviceCompatibility(DeviceType.GenesisPanel)]
    TemperatureAlarmsDelay = 533,

    /// <summary>
    /// P534 Configuration/Settings temperature.alarms.hysteresis
    /// </summary>
    [EmbryxSettingMetadata("settings", "temperature.alarms.hysteresis", null, StringCasing.AllLower, "Temperature Alarm Control Band", 3, null, SettingCategory.Temperature, SettingPermission.CanRead, valueType: typeof(decimal))]
    [DeviceCompatibility(DeviceType.None)]
    TemperatureAlarmsHysteresis = 534,
    #endregion

    #region Tests Properties/Settings

    /// <summary>
    /// P601 Configuration/Settings selfTest.interval
    /// </summary>
    [EmbryxSettingMetadata("tests", "selfTest.interval", null, StringCasing.AllLower, "Self Test Interval", 1, null, SettingCategory.Testing, valueType: typeof(int))]
    [DeviceCompatibility(DeviceType.GenesisPanel)]
    SelfTestInterval = 601,

    /// <summary>
    /// P604 Configuration/Settings groundFaultLoop.start
    /// </summary>
    [EmbryxSettingMetadata("tests", "groundFaultLoop.start", null, StringCasing.AllLower, "Ground Fault Loop Start", 4, null, SettingCategory.Testing, SettingPermission.CanRead, valueType: typeof(bool))]
    [DeviceCompatibility(DeviceType.None)]
    GroundFaultLoopStart = 604,
    #endregion

    #region Control Properties/Settings
    #endregion

    #region Calibration Properties/Settings
    #endregion

    #region Genesis Server Properties/Settings
    #endregion

    #region Genesis Gateway Properties/Settings

    /// <summary>
    /// Genesis Panel IP Address
    /// </summary>
    [EmbryxSettingMetadata(
        parentKeyName: null,
        delegateKeyName: null,
        name: "IPAddress",
        casing: StringCasing.AllLower,
        friendlyName: "IP Address",
        displayPosition: 0,
        unit: null,
        category: SettingCategory.GenesisGateway,
        permission: SettingPermission.ReadWrite,
        level: SettingLevel.Advanced,
        valueType: typeof(string),
        refreshCommandingIndicator: false,
        userDriven: true)]
    [DeviceCompatibility(DeviceType.GenesisPanel)]
    IpAddress = 10,

    /// <summary>
    /// Genesis Panel DH3 IP Address1
    /// </summary>
    [EmbryxSettingMetadata(
        parentKeyName: null,
        delegateKeyName: null,
        name: "DH3IPAddress1",
        casing: StringCasing.AllLower,
        friendlyName: "DH3 IP Address1",
        displayPosition: 1,
        unit: null,
        category: SettingCategory.GenesisGateway,
        permission: SettingPermission.ReadWrite,
        level: SettingLevel.Advanced,
        valueType: typeof(string),
        refreshCommandingIndicator: false,
        userDriven: true
        )]
    [DeviceCompatibility(DeviceType.GenesisPanel)]
    DH3IPAddress1 = 11,

    /// <summary>
    /// Genesis Panel DH3 IP Address2
    /// </summary>
    [EmbryxSettingMetadata(
        parentKeyName: null,
        delegateKeyName: null,
        name: "DH3IPAddress2",
        casing: StringCasing.AllLower,
        friendlyName: "DH3 IP Address2",
        displayPosition: 2,
        unit: null,
        category: SettingCategory.GenesisGateway,
        permission: SettingPermission.ReadWrite,
        level: SettingLevel.Advanced,
        valueType: typeof(string),
        refreshCommandingIndicator: false,
        userDriven: true
        )]
    [DeviceCompatibility(DeviceType.GenesisPanel)]
    DH3IPAddress2 = 12,

    /// <summary>
    /// Subnet Mask
    /// </summary>
    [EmbryxSettingMetadata(
        parentKeyName: null,
        delegateKeyName: null,
        name: "subnetMask",
        casing: StringCasing.AllLower,
        friendlyName: "Subnet Mask",
        displayPosition: 3,
        unit: null,
        category: SettingCategory.GenesisGateway,
        permission: SettingPermission.ReadWrite,
        level: SettingLevel.Advanced,
        valueType: typeof(string),
        refreshCommandingIndicator: false)]
    [DeviceCompatibility(DeviceType.GenesisPanel)]
    SubnetMask = 13,

    /// <summary>
    /// Gateway IP Address
    /// </summary>
    [EmbryxSettingMetadata(
        parentKeyName: null,
        delegateKeyName: null,
        name: "gatewayIP",
        casing: StringCasing.AllLower,
        friendlyName: "Gateway",
        displayPosition: 4,
        unit: null,
        category: SettingCategory.GenesisGateway,
        permission: SettingPermission.ReadWrite,
        level: SettingLevel.Advanced,
        valueType: typeof(string),
        refreshCommandingIndicator: false)]
    [DeviceCompatibility(DeviceType.GenesisPanel)]
    GatewayIp = 14,
    #endregion

    #region Modbus Configuration
    #endregion

    #region Other
    /// <summary>
    /// NGC 40 Panel Modbus address for NGC 40 Dataloggers
    /// </summary>
    [EmbryxSettingMetadata(
        casing: StringCasing.AllLower,
        friendlyName: "Modbus Address",
        displayPosition: 4,
        unit: null,
        category: SettingCategory.Configuration,
        permission: SettingPermission.CanRead,
        valueType: typeof(int),
        refreshCommandingIndicator: false)]
    [DeviceCompatibility(DeviceType.NGC40Panel)]
    ModbusAddress = 101,

    /// <summary>
    /// NGC 40 Panel Modbus External Identifier
    /// for NGC 40 Dataloggers
    /// </summary>
    [EmbryxSettingMetadata(
        parentKeyName: null,
        delegateKeyName: null,
        name: null,
        casing: StringCasing.AllLower,
        friendlyName: "Device Address",
        displayPosition: 4,
        unit: null,
        category: SettingCategory.Configuration,
        permission: SettingPermission.ReadWrite,
        level: SettingLevel.Advanced,
        valueType: typeof(string),
        refreshCommandingIndicator: false,
        userDriven: false)]
    [DeviceCompatibility(DeviceType.NGC40Panel)]
    ExternalId = 102,

    /// <summary>
    /// NGC 40 Panel CANbus address of an installed card, one per instance number
    /// </summary>
    [EmbryxSettingMetadata(
        casing: StringCasing.AllLower,
        friendlyName: "CANbus Address",
        displayPosition: 4,
        unit: null,
        category: SettingCategory.CanbusConfiguration,
        permission: SettingPermission.CanRead,
        valueType: typeof(string),
        refreshCommandingIndicator: false,
        userDriven: false)]
    [DeviceCompatibility(DeviceType.NGC40Panel)]
    CANBUS_ADDRESS = 103,

    /// <summary>
    /// RemoveDevice sits under the "info" parent with the "removeDevice" key and takes a uint
    /// value, is read-write at the advanced level, and applies to the NGC 40 panel only. It sets
    /// refreshCommandingIndicator to true and userDriven to false. It shares display position 1 and
    /// category Other with InstalledDevice, so position alone does not order the two.
    /// </summary>
    [EmbryxSettingMetadata(
       parentKeyName: "info",
       delegateKeyName: "removeDevice",
       casing: StringCasing.AllLower,
       friendlyName: "Remove Device",
       displayPosition: 1,
       category: SettingCategory.Other,
       permission: SettingPermission.ReadWrite,
       level: SettingLevel.Advanced,
       valueType: typeof(uint),
       refreshCommandingIndicator: true,
       userDriven: false)]
    [DeviceCompatibility(DeviceType.NGC40Panel)]
    RemoveDevice = 360,

    /// <summary>
    /// InstalledDevice is a string that must match an anchored pattern of one to eight hex digits
    /// in either case. For example, "1A2b" passes, while an empty string, "0x1A" (the x is
    /// rejected) and "123456789" (nine digits) fail. Its largest accepted text, FFFFFFFF, equals
    /// uint.MaxValue, the same range as RemoveDevice's uint value type.
    /// </summary>
    [EmbryxSettingMetadata(
            parentKeyName: "info",
            delegateKeyName: "installedDevice",
            casing: StringCasing.AllLower,
            friendlyName: "Installed Device",
            displayPosition: 1,
            category: SettingCategory.Other,
            permission: SettingPermission.ReadWrite,
            level: SettingLevel.Advanced,
            valueType: typeof(string),
            refreshCommandingIndicator: true,
            userDriven: false,
            validationPattern: @"^[0-9A-Fa-f]{1,8}$")]
    [DeviceCompatibility(DeviceType.NGC40Panel)]
    InstalledDevice = 361,

    /// <summary>
    /// P327 Configuration/Settings wirelessRTDFaultTimeout
    /// </summary>
    [EmbryxSettingMetadata(
        category: SettingCategory.Other,
        name: "wirelessRTDFaultTimeout",
        friendlyName: "Wireless RTD Fault Timeout",
        displayPosition: 7,
        valueType: typeof(string),
        refreshCommandingIndicator: false)]
    [DeviceCompatibility(DeviceType.GenesisPanel)]
    WirelessRTDFaultTimeout = 327,

    #endregion
}
