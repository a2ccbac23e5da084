/*
 * Catalogues every setting a circuit can carry as a ushort-backed enum, with each member's
 * descriptive record kept in attributes rather than in code. EmbryxSettingMetadata gives each
 * member a positional record: a group string and a dotted key (either may be null), a StringCasing
 * value, display text, a small integer, a SettingCategory, a SettingPermission, a SettingLevel,
 * the CLR type of the value, two booleans, an optional pattern and object slot, an integer just
 * before a Unit, and trailing numbers. DeviceCompatibility lists, as DeviceType values joined with
 * bitwise OR, the controller models a member applies to. A few members add a ValueRanges attribute
 * naming a ValueRangeDictionaries entry. None of this runs by itself: attributes are metadata and
 * only take effect when read through reflection on the enum's fields.
 */
using Galvinia.TraceNetCloud.Dalrevik.Attributes;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings.ValueRanges;

namespace Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;

/// <summary>
/// The ushort base allows values from 0 to 65535, and the largest here is 1254, so every member
/// fits. Each member, Unknown included, has an explicit number, so reordering the list or moving a
/// member into another region leaves unchanged what a stored number maps to. Casting an unused
/// number such as 542 still gives an EmbryxCircuitSetting, but Enum.IsDefined returns false for it.
/// Unknown is declared last yet, being 0, is what default(EmbryxCircuitSetting) and any
/// uninitialised field of this type hold.
/// </summary>
public enum EmbryxCircuitSetting : ushort
{
    #region Numbers: Attached Controller

    #region History: 100-199

    /// <summary>
    /// One of two members, with HeaterType, whose value-type slot is null, and it also has a null
    /// group and no display text. Anything that converts or formats a value from this record has no
    /// CLR type to use here. It is tagged DeviceType.None rather than given a device list.
    /// </summary>
    [EmbryxSettingMetadata(
        null, "history", null, StringCasing.AllLower, null, 1, null,
        SettingCategory.Other, SettingPermission.CanRead, SettingLevel.Advanced, null,
        true, true, InheritFrom.None, null, -1, null, false, null, null, 0, Unit.Empty, 0, 0, null)]
    [DeviceCompatibility(DeviceType.None)]
    History = 100,

    #endregion History: 100-199

    #region Overview: 200-299

    /// <summary>
    /// The key is written "ID" in capitals while the casing slot holds StringCasing.AllLower, as it
    /// does for every member. The literal and the casing value are separate arguments, so the
    /// literal is not necessarily the form that ends up in use.
    /// </summary>
    [EmbryxSettingMetadata(
        "config", "ID", null, StringCasing.AllLower, null, 1, null,
        SettingCategory.Other, SettingPermission.CanRead, SettingLevel.Advanced, typeof(string),
        true, true, InheritFrom.None, null, -1, null, false, null, null, 0, Unit.Empty, 0, 0, null)]
    [DeviceCompatibility(DeviceType.None)]
    Id = 200,

    /// <summary>
    /// Shares the "config" group with Id, ParentId and Voltage. Unlike Id and ParentId, it is
    /// ReadWrite, and its value is typed as Values.ConfigurationStatusSetting rather than string.
    /// </summary>
    [EmbryxSettingMetadata(
        "config", "status", null, StringCasing.AllLower, "Configuration Status", 1, null,
        SettingCategory.Other, SettingPermission.ReadWrite, SettingLevel.Advanced, typeof(Values.ConfigurationStatusSetting),
        true, true, InheritFrom.None, null, -1, null, false, null, null, 0, Unit.Empty, 0, 0, null)]
    [DeviceCompatibility(DeviceType.None)]
    Status = 201,

    /// <summary>
    /// Read-only string like Id. The two records differ only in key, display text and member
    /// number.
    /// </summary>
    [EmbryxSettingMetadata(
        "config", "parentID", null, StringCasing.AllLower, "Parent ID", 1, null,
        SettingCategory.Other, SettingPermission.CanRead, SettingLevel.Advanced, typeof(string),
        true, true, InheritFrom.None, null, -1, null, false, null, null, 0, Unit.Empty, 0, 0, null)]
    [DeviceCompatibility(DeviceType.None)]
    ParentId = 202,

    /// <summary>
    /// Its display text "Heater Rated Voltage" is the same as HeaterRatedVoltage's (351). This one
    /// is in "config" with Unit.Volts and a 1 before the unit, where 351 is in "info" with
    /// Unit.Empty and 0, so the text alone does not identify a member. It is the only member tagged
    /// DeviceType.GenesisPanel rather than GenesisPanel485.
    /// </summary>
    [EmbryxSettingMetadata(
        "config", "voltage", null, StringCasing.AllLower, "Heater Rated Voltage", 1, null,
        SettingCategory.Other, SettingPermission.ReadWrite, SettingLevel.Advanced, typeof(decimal),
        true, true, InheritFrom.None, null, -1, null, false, null, null, 1, Unit.Volts, 0, 0, null)]
    [DeviceCompatibility(DeviceType.GenesisPanel)]
    Voltage = 203,

    #endregion Overview: 200-299

    #region Info: 300-399

    /// <summary>
    /// Display text is null, as it is for Id, Description, Type and Images. Apart from ProcessTag
    /// and AlarmPriorityOverride, it is the only member whose compatibility is
    /// DeviceType.AllControllers alone.
    /// </summary>
    [EmbryxSettingMetadata(
        "info", "name", null, StringCasing.AllLower, null, 0, null,
        SettingCategory.Overview, SettingPermission.ReadWrite, SettingLevel.Advanced, typeof(string),
        true, true, InheritFrom.None, null, -1, null, false, null, null, 0, Unit.Empty, 0, 0, null)]
    [DeviceCompatibility(DeviceType.AllControllers)]
    Name = 300,

    /// <summary>
    /// Same shape as Name except for the 2 in the integer slot after the display text and a
    /// compatibility of DeviceType.None instead of AllControllers.
    /// </summary>
    [EmbryxSettingMetadata(
        "info", "description", null, StringCasing.AllLower, null, 2, null,
        SettingCategory.Overview, SettingPermission.ReadWrite, SettingLevel.Advanced, typeof(string),
        true, true, InheritFrom.None, null, -1, null, false, null, null, 0, Unit.Empty, 0, 0, null)]
    [DeviceCompatibility(DeviceType.None)]
    Description = 301,

    /// <summary>
    /// The value type is written with its namespace, Enumerations.CircuitType. The record is
    /// CanRead, so the permission slot marks it as readable only.
    /// </summary>
    [EmbryxSettingMetadata(
        "info", "type", null, StringCasing.AllLower, null, 1, null,
        SettingCategory.Other, SettingPermission.CanRead, SettingLevel.Advanced, typeof(Enumerations.CircuitType),
        true, true, InheritFrom.None, null, -1, null, false, null, null, 0, Unit.Empty, 0, 0, null)]
    [DeviceCompatibility(DeviceType.None)]
    Type = 302,

    /// <summary>
    /// The only member whose value type is string[], so a value holds several strings rather than
    /// one.
    /// </summary>
    [EmbryxSettingMetadata(
        "info", "images", null, StringCasing.AllLower, null, 1, null,
        SettingCategory.Other, SettingPermission.ReadWrite, SettingLevel.Advanced, typeof(string[]),
        true, true, InheritFrom.None, null, -1, null, false, null, null, 0, Unit.Empty, 0, 0, null)]
    [DeviceCompatibility(DeviceType.None)]
    Images = 303,

    /// <summary>
    /// Its key "location.name" sits under the same dotted prefix as LocationCoordinates'
    /// "location.coordinates"; both are in the "info" group.
    /// </summary>
    [EmbryxSettingMetadata(
        "info", "location.name", null, StringCasing.AllLower, "Location Name", 1, null,
        SettingCategory.Other, SettingPermission.ReadWrite, SettingLevel.Advanced, typeof(string),
        true, true, InheritFrom.None, null, -1, null, false, null, null, 0, Unit.Empty, 0, 0, null)]
    [DeviceCompatibility(DeviceType.None)]
    LocationName = 304,

    /// <summary>
    /// The value type is an array of Model.EmbryxTimestampedUnitValue, one of two array-typed
    /// members along with Images.
    /// </summary>
    [EmbryxSettingMetadata(
        "info", "location.coordinates", null, StringCasing.AllLower, "Location Coordinates", 1, null,
        SettingCategory.Other, SettingPermission.ReadWrite, SettingLevel.Advanced, typeof(Model.EmbryxTimestampedUnitValue[]),
        true, true, InheritFrom.None, null, -1, null, false, null, null, 0, Unit.Empty, 0, 0, null)]
    [DeviceCompatibility(DeviceType.None)]
    LocationCoordinates = 305,

    /// <summary>
    /// Has a null value type like History, though it carries display text and a dotted key under
    /// "heater".
    /// </summary>
    [EmbryxSettingMetadata(
        "info", "heater.type", null, StringCasing.AllLower, "Heater Type", 1, null,
        SettingCategory.Other, SettingPermission.CanRead, SettingLevel.Advanced, null,
        true, true, InheritFrom.None, null, -1, null, false, null, null, 0, Unit.Empty, 0, 0, null)]
    [DeviceCompatibility(DeviceType.None)]
    HeaterType = 350,

    /// <summary>
    /// This decimal setting, like HeaterRatedPower and HeaterLength, has Unit.Empty and 0 before
    /// the unit. Voltage (203), which has the same display text, has Unit.Volts and 1.
    /// </summary>
    [EmbryxSettingMetadata(
        "info", "heater.ratedVoltage", null, StringCasing.AllLower, "Heater Rated Voltage", 1, null,
        SettingCategory.Other, SettingPermission.ReadWrite, SettingLevel.Advanced, typeof(decimal),
        true, true, InheritFrom.None, null, -1, null, false, null, null, 0, Unit.Empty, 0, 0, null)]
    [DeviceCompatibility(DeviceType.None)]
    HeaterRatedVoltage = 351,

    /// <summary>
    /// Same record shape as HeaterRatedVoltage apart from key and display text: ReadWrite, decimal,
    /// Unit.Empty, DeviceType.None.
    /// </summary>
    [EmbryxSettingMetadata(
        "info", "heater.ratedPower", null, StringCasing.AllLower, "Heater Rated Power", 1, null,
        SettingCategory.Other, SettingPermission.ReadWrite, SettingLevel.Advanced, typeof(decimal),
        true, true, InheritFrom.None, null, -1, null, false, null, null, 0, Unit.Empty, 0, 0, null)]
    [DeviceCompatibility(DeviceType.None)]
    HeaterRatedPower = 352,

    /// <summary>
    /// The last of the heater.* keys. The numbers 350 to 353 run in declaration order here.
    /// </summary>
    [EmbryxSettingMetadata(
        "info", "heater.length", null, StringCasing.AllLower, "Heater Length", 1, null,
        SettingCategory.Other, SettingPermission.ReadWrite, SettingLevel.Advanced, typeof(decimal),
        true, true, InheritFrom.None, null, -1, null, false, null, null, 0, Unit.Empty, 0, 0, null)]
    [DeviceCompatibility(DeviceType.None)]
    HeaterLength = 353,

    /// <summary>
    /// Its key is under "relay" in the "info" group, while RelayType (706) uses "relay.type" in the
    /// "settings" group. The shared prefix does not mean a shared group.
    /// </summary>
    [EmbryxSettingMetadata(
        "info", "relay.voltage", null, StringCasing.AllLower, "Relay Voltage", 1, null,
        SettingCategory.Other, SettingPermission.ReadWrite, SettingLevel.Advanced, typeof(decimal),
        true, true, InheritFrom.None, null, -1, null, false, null, null, 0, Unit.Empty, 0, 0, null)]
    [DeviceCompatibility(DeviceType.None)]
    RelayVoltage = 354,

    /// <summary>
    /// The value type is Values.PolaritySetting. The record is otherwise identical to RelayVoltage
    /// apart from key, display text and number.
    /// </summary>
    [EmbryxSettingMetadata(
        "info", "relay.polarity", null, StringCasing.AllLower, "Relay Polarity", 1, null,
        SettingCategory.Other, SettingPermission.ReadWrite, SettingLevel.Advanced, typeof(Values.PolaritySetting),
        true, true, InheritFrom.None, null, -1, null, false, null, null, 0, Unit.Empty, 0, 0, null)]
    [DeviceCompatibility(DeviceType.None)]
    RelayPolarity = 355,

    /// <summary>
    /// Numbered 356 in the info block but uses group "settings", holds a Guid, which is unique to
    /// this member, and sets the first boolean false. It is one of the three members tagged
    /// AllControllers alone.
    /// </summary>
    [EmbryxSettingMetadata(
        "settings", "processTag", null, StringCasing.AllLower, "Process Tag", 1, null,
        SettingCategory.Overview, SettingPermission.ReadWrite, SettingLevel.Advanced, typeof(System.Guid),
        false, true, InheritFrom.None, null, -1, null, false, null, null, 0, Unit.Empty, 0, 0, null)]
    [DeviceCompatibility(DeviceType.AllControllers)]
    ProcessTag = 356,

    /// <summary>
    /// Typed Values.SensingTypeSetting. DeviceType.None leaves it without listed devices, like most
    /// of the info block.
    /// </summary>
    [EmbryxSettingMetadata(
        "info", "sensing.type", null, StringCasing.AllLower, "Sensing Type", 1, null,
        SettingCategory.Other, SettingPermission.ReadWrite, SettingLevel.Advanced, typeof(Values.SensingTypeSetting),
        true, true, InheritFrom.None, null, -1, null, false, null, null, 0, Unit.Empty, 0, 0, null)]
    [DeviceCompatibility(DeviceType.None)]
    SensingType = 357,

    /// <summary>
    /// Typed uint, so a stored value runs from 0 to 4294967295 and cannot be negative. No unit is
    /// given.
    /// </summary>
    [EmbryxSettingMetadata(
        "info", "operationalTime", null, StringCasing.AllLower, "Operational Time", 1, null,
        SettingCategory.Other, SettingPermission.ReadWrite, SettingLevel.Advanced, typeof(uint),
        true, true, InheritFrom.None, null, -1, null, false, null, null, 0, Unit.Empty, 0, 0, null)]
    [DeviceCompatibility(DeviceType.None)]
    OperationalTime = 358,

    /// <summary>
    /// This member and HardwareVersion are the only two in category CanbusConfiguration, both
    /// read-only and tagged HTC | HTC3. The display text "CANBUS Address" differs from the key
    /// "hardware.ID".
    /// </summary>
    [EmbryxSettingMetadata(
        "info", "hardware.ID", null, StringCasing.AllLower, "CANBUS Address", 1, null,
        SettingCategory.CanbusConfiguration, SettingPermission.CanRead, SettingLevel.Advanced, typeof(string),
        true, true, InheritFrom.None, null, -1, null, false, null, null, 0, Unit.Empty, 0, 0, null)]
    [DeviceCompatibility(DeviceType.HTC | DeviceType.HTC3)]
    HardwareId = 359,

    /// <summary>
    /// Numbered 340 although declared after 359. Enum.GetValues sorts by unsigned magnitude, so it
    /// comes out before HeaterType (350), ahead of members declared above it.
    /// </summary>
    [EmbryxSettingMetadata(
        "info", "hardware.version", null, StringCasing.AllLower, "Controller Type", 2, null,
        SettingCategory.CanbusConfiguration, SettingPermission.CanRead, SettingLevel.Advanced, typeof(string),
        true, true, InheritFrom.None, null, -1, null, false, null, null, 0, Unit.Empty, 0, 0, null)]
    [DeviceCompatibility(DeviceType.HTC | DeviceType.HTC3)]
    HardwareVersion = 340,

    #endregion Info: 300-399

    #region Settings: 300-399

    /// <summary>
    /// Group and key are both null and the first boolean is false, a combination it shares with the
    /// Modbus, CircuitNumber, LockoutTagOut, SerialNumber and CurrentChannel members. Its value
    /// type is Values.AlarmPrioritySetting.
    /// </summary>
    [EmbryxSettingMetadata(
        null, null, null, StringCasing.AllLower, "Alarm Priority", 3, null,
        SettingCategory.Overview, SettingPermission.ReadWrite, SettingLevel.Advanced, typeof(Values.AlarmPrioritySetting),
        false, true, InheritFrom.None, null, -1, null, false, null, null, 0, Unit.Empty, 0, 0, null)]
    [DeviceCompatibility(DeviceType.AllControllers)]
    AlarmPriorityOverride = 370,

    #endregion Settings: 300-399

    #region Inputs: 400-499

    /// <summary>
    /// The first of four Calibration members (400–403), all CanRead, with both booleans false and
    /// tagged DCM | GenesisPanel485. This one has 2 before the unit and Unit.Empty.
    /// </summary>
    [EmbryxSettingMetadata(
        null, null, null, StringCasing.AllLower, "Current Gain", 0, null,
        SettingCategory.Calibration, SettingPermission.CanRead, SettingLevel.Advanced, typeof(decimal),
        false, false, InheritFrom.None, null, -1, null, false, null, null, 2, Unit.Empty, 0, 0, null)]
    [DeviceCompatibility(DeviceType.DCM | DeviceType.GenesisPanel485)]
    CurrentGain = 400,

    /// <summary>
    /// Matches CurrentGain except for the integer after the display text and Unit.Amps instead of
    /// Unit.Empty.
    /// </summary>
    [EmbryxSettingMetadata(
        null, null, null, StringCasing.AllLower, "Current Offset", 1, null,
        SettingCategory.Calibration, SettingPermission.CanRead, SettingLevel.Advanced, typeof(decimal),
        false, false, InheritFrom.None, null, -1, null, false, null, null, 2, Unit.Amps, 0, 0, null)]
    [DeviceCompatibility(DeviceType.DCM | DeviceType.GenesisPanel485)]
    CurrentOffset = 401,

    /// <summary>
    /// Same pattern as CurrentGain: 2 before the unit and Unit.Empty.
    /// </summary>
    [EmbryxSettingMetadata(
        null, null, null, StringCasing.AllLower, "Ground Current Gain", 2, null,
        SettingCategory.Calibration, SettingPermission.CanRead, SettingLevel.Advanced, typeof(decimal),
        false, false, InheritFrom.None, null, -1, null, false, null, null, 2, Unit.Empty, 0, 0, null)]
    [DeviceCompatibility(DeviceType.DCM | DeviceType.GenesisPanel485)]
    GroundCurrentGain = 402,

    /// <summary>
    /// Breaks the calibration pattern. The integer before the unit is 0 rather than 2, and the unit
    /// is Unit.Milliamps where CurrentOffset uses Amps.
    /// </summary>
    [EmbryxSettingMetadata(
        null, null, null, StringCasing.AllLower, "Ground Current Offset", 3, null,
        SettingCategory.Calibration, SettingPermission.CanRead, SettingLevel.Advanced, typeof(decimal),
        false, false, InheritFrom.None, null, -1, null, false, null, null, 0, Unit.Milliamps, 0, 0, null)]
    [DeviceCompatibility(DeviceType.DCM | DeviceType.GenesisPanel485)]
    GroundCurrentOffset = 403,

    #region IO Module Sensor Settings

    /// <summary>
    /// Numbered 408, leaving 404 to 407 unused. The display text "IOM Load Shed" does not follow
    /// the key "iom.sensor.type". The value type name is plural, Values.IOMSensorTypeSettings, and
    /// both booleans are false.
    /// </summary>
    [EmbryxSettingMetadata(
        "settings", "iom.sensor.type", null, StringCasing.AllLower, "IOM Load Shed", 8, null,
        SettingCategory.Calibration, SettingPermission.ReadWrite, SettingLevel.Advanced, typeof(Values.IOMSensorTypeSettings),
        false, false, InheritFrom.None, null, -1, null, false, null, null, 0, Unit.Empty, 0, 0, null)]
    [DeviceCompatibility(DeviceType.DCM | DeviceType.GenesisDuo | DeviceType.GenesisDuoWithLimiter)]
    IOMSensorType = 408,

    #endregion IO Module Sensor Settings

    #endregion Inputs: 400-499

    #region Control: 700-799

    /// <summary>
    /// Its device list is the longest in the control block. It includes TC201 and the NV910 and
    /// NV920 models but not TC1818 or HTC.
    /// </summary>
    [EmbryxSettingMetadata(
        "settings", "control.method", null, StringCasing.AllLower, "Control Method", 0, null,
        SettingCategory.Control, SettingPermission.ReadWrite, SettingLevel.Advanced, typeof(Values.ControlMethodSetting),
        true, true, InheritFrom.None, null, -1, null, false, null, null, 0, Unit.Empty, 0, 0, null)]
    [DeviceCompatibility(
        DeviceType.TC101 | DeviceType.TC201 | DeviceType.TC202 | DeviceType.TCM2 | DeviceType.TCM18 | DeviceType.DCM |
        DeviceType.GenesisPanel485 |
        DeviceType.NV910 | DeviceType.NV920 | DeviceType.NGC30_Module | DeviceType.GenesisDuo | DeviceType.GenesisDuoWithLimiter)]
    ControlMethod = 700,

    /// <summary>
    /// Typed int. It is one of two members, with SelfTest, whose first boolean is true and second
    /// is false.
    /// </summary>
    [EmbryxSettingMetadata(
        "settings", "control.sensors", null, StringCasing.AllLower, "Control Sensors", 1, null,
        SettingCategory.Control, SettingPermission.ReadWrite, SettingLevel.Advanced, typeof(int),
        true, false, InheritFrom.None, null, -1, null, false, null, null, 0, Unit.Empty, 0, 0, null)]
    [DeviceCompatibility(DeviceType.GenesisDuo | DeviceType.GenesisDuoWithLimiter)]
    ControlSensors = 701,

    /// <summary>
    /// Typed Values.InputAggregationMethodSetting and tagged DeviceType.None.
    /// </summary>
    [EmbryxSettingMetadata(
        "settings", "control.aggregationMethod", null, StringCasing.AllLower, "Control Aggregation Method", 2, null,
        SettingCategory.Control, SettingPermission.ReadWrite, SettingLevel.Advanced, typeof(Values.InputAggregationMethodSetting),
        true, true, InheritFrom.None, null, -1, null, false, null, null, 0, Unit.Empty, 0, 0, null)]
    [DeviceCompatibility(DeviceType.None)]
    ControlAggregationMethod = 702,

    /// <summary>
    /// Typed uint with Unit.Seconds, so a soft start time cannot be negative. Its ValueRanges
    /// attribute must name a compile-time constant, because attribute arguments have to be
    /// constants, typeof expressions or arrays of them.
    /// </summary>
    [EmbryxSettingMetadata(
        "settings", "control.softStart", null, StringCasing.AllLower, "Control Soft Start", 3, null,
        SettingCategory.Control, SettingPermission.ReadWrite, SettingLevel.Advanced, typeof(uint),
        true, true, InheritFrom.None, null, -1, null, false, null, null, 0, Unit.Seconds, 0, 0, null)]
    [DeviceCompatibility(DeviceType.None)]
    [Attributes.ValueRanges(ValueRangeDictionaries.ControlSoftStartValueRanges)]
    ControlSoftStart = 703,

    /// <summary>
    /// Tagged NV920 alone. The display text speaks of a cycle time, but the record gives
    /// Unit.Empty.
    /// </summary>
    [EmbryxSettingMetadata(
        "settings", "control.dutyCycle", null, StringCasing.AllLower, "Mechanical Relay Duty Cycle Time", 4, null,
        SettingCategory.Control, SettingPermission.ReadWrite, SettingLevel.Advanced, typeof(int),
        true, true, InheritFrom.None, null, -1, null, false, null, null, 0, Unit.Empty, 0, 0, null)]
    [DeviceCompatibility(DeviceType.NV920)]
    ControlDutyCycle = 704,

    /// <summary>
    /// Tagged TCM18 alone. It is a plain int with no unit or value-range attribute.
    /// </summary>
    [EmbryxSettingMetadata(
        "settings", "control.priority", null, StringCasing.AllLower, "Control Priority", 5, null,
        SettingCategory.Control, SettingPermission.ReadWrite, SettingLevel.Advanced, typeof(int),
        true, true, InheritFrom.None, null, -1, null, false, null, null, 0, Unit.Empty, 0, 0, null)]
    [DeviceCompatibility(DeviceType.TCM18)]
    ControlPriority = 705,

    /// <summary>
    /// Numbered 706 in the control block but placed in category Other, not Control. Its key
    /// "relay.type" is in the "settings" group.
    /// </summary>
    [EmbryxSettingMetadata(
        "settings", "relay.type", null, StringCasing.AllLower, "Relay Type", 1, null,
        SettingCategory.Other, SettingPermission.ReadWrite, SettingLevel.Advanced, typeof(Values.RelayTypeSetting),
        true, true, InheritFrom.None, null, -1, null, false, null, null, 0, Unit.Empty, 0, 0, null)]
    [DeviceCompatibility(DeviceType.DCM)]
    RelayType = 706,

    /// <summary>
    /// Holds an int constrained by RtdControlModeValueRanges. ConfigType (980) instead types a
    /// similar setting as Values.RtdControlModeSetting, so the two do not share one value
    /// representation.
    /// </summary>
    [EmbryxSettingMetadata(
        "settings", "control.method.rtd", null, StringCasing.AllLower, "RTD Control Mode", 6, null,
        SettingCategory.Control, SettingPermission.ReadWrite, SettingLevel.Advanced, typeof(int),
        true, true, InheritFrom.None, null, -1, null, false, null, null, 0, Unit.Empty, 0, 0, null)]
    [DeviceCompatibility(DeviceType.None)]
    [Attributes.ValueRanges(ValueRangeDictionaries.RtdControlModeValueRanges)]
    ControlMethodRtd = 708,

    /// <summary>
    /// Read-only int in category Other, tagged with the two GenesisDuo variants.
    /// </summary>
    [EmbryxSettingMetadata(
        "settings", "control.timeUntilTurnOn", null, StringCasing.AllLower, "Time Until Turn On", 1, null,
        SettingCategory.Other, SettingPermission.CanRead, SettingLevel.Advanced, typeof(int),
        true, true, InheritFrom.None, null, -1, null, false, null, null, 0, Unit.Empty, 0, 0, null)]
    [DeviceCompatibility(DeviceType.GenesisDuo | DeviceType.GenesisDuoWithLimiter)]
    ControlTimeUntilTurnOn = 709,

    /// <summary>
    /// Read-only int with DeviceType.None. It is distinct from ControlSensors (701), which is
    /// writable and typed int.
    /// </summary>
    [EmbryxSettingMetadata(
        "settings", "control.sensorCount", null, StringCasing.AllLower, "Sensor Count", 1, null,
        SettingCategory.Other, SettingPermission.CanRead, SettingLevel.Advanced, typeof(int),
        true, true, InheritFrom.None, null, -1, null, false, null, null, 0, Unit.Empty, 0, 0, null)]
    [DeviceCompatibility(DeviceType.None)]
    ControlSensorCount = 710,

    /// <summary>
    /// The only member whose unit is Unit.None rather than Unit.Empty. They are different enum
    /// members, so a comparison against one does not match the other.
    /// </summary>
    [EmbryxSettingMetadata(
        "settings", "control.sensors.map", null, StringCasing.AllLower, "Sensor Map", 0, null,
        SettingCategory.Control, SettingPermission.ReadWrite, SettingLevel.Advanced, typeof(Values.SensorMapSetting),
        true, true, InheritFrom.None, null, -1, null, false, null, null, 0, Unit.None, 0, 0, null)]
    [DeviceCompatibility(DeviceType.GenesisDuo | DeviceType.GenesisDuoWithLimiter)]
    ControlSensorsMap = 711,

    #endregion Control: 700-799

    #region Power: 600-699

    /// <summary>
    /// The only member that pairs category Overview with level Basic. Its device list includes
    /// Limiter and the TS models and HTC, which ControlMethod omits.
    /// </summary>
    [EmbryxSettingMetadata(
        "settings", "power.state", null, StringCasing.AllLower, "Power State", 4, null,
        SettingCategory.Overview, SettingPermission.ReadWrite, SettingLevel.Basic, typeof(Values.CircuitPowerStateSetting),
        true, true, InheritFrom.None, null, -1, null, false, null, null, 0, Unit.Empty, 0, 0, null)]
    [DeviceCompatibility(
        DeviceType.TC101 | DeviceType.TC202 |
        DeviceType.TC1818 | DeviceType.TC1818_SR | DeviceType.TCM2 | DeviceType.TCM18 | DeviceType.DCM |
        DeviceType.GenesisPanel485 |
        DeviceType.T2000 |
        DeviceType.HTC | DeviceType.HTC3 |
        DeviceType.NGC30_Module |
        DeviceType.TS101 | DeviceType.TS202 | DeviceType.TS366 | DeviceType.TS566 |
        DeviceType.GenesisDuo | DeviceType.GenesisDuoWithLimiter | DeviceType.Limiter)]
    PowerState = 600,

    /// <summary>
    /// Its device list includes AS_TS366 but not TS366, the reverse of PowerState. The decimal
    /// value has Unit.Empty.
    /// </summary>
    [EmbryxSettingMetadata(
        "settings", "power.clamp", null, StringCasing.AllLower, "Power Clamp", 6, null,
        SettingCategory.Control, SettingPermission.ReadWrite, SettingLevel.Advanced, typeof(decimal),
        true, true, InheritFrom.None, null, -1, null, false, null, null, 0, Unit.Empty, 0, 0, null)]
    [DeviceCompatibility(
        DeviceType.TC101 | DeviceType.TC202 |
        DeviceType.TC1818 | DeviceType.TC1818_SR | DeviceType.TCM2 | DeviceType.TCM18 | DeviceType.DCM |
        DeviceType.GenesisPanel485 |
        DeviceType.AS_TS366 | DeviceType.TS566 |
        DeviceType.GenesisDuo | DeviceType.GenesisDuoWithLimiter)]
    PowerClamp = 601,

    /// <summary>
    /// Numbered 605 but declared before 602. Tagged HTC | HTC3 and typed
    /// Values.SensorFailModeSetting.
    /// </summary>
    [EmbryxSettingMetadata(
        "settings", "power.sensorFailureMode", null, StringCasing.AllLower, "RTD Fail Mode", 7, null,
        SettingCategory.Control, SettingPermission.ReadWrite, SettingLevel.Advanced, typeof(Values.SensorFailModeSetting),
        true, true, InheritFrom.None, null, -1, null, false, null, null, 0, Unit.Empty, 0, 0, null)]
    [DeviceCompatibility(DeviceType.HTC | DeviceType.HTC3)]
    PowerSensorFailureMode = 605,

    /// <summary>
    /// Numbered 602, so Enum.GetValues lists it before PowerSensorFailureMode (605) even though it
    /// is declared after. Its unit is Amps although the display text says power.
    /// </summary>
    [EmbryxSettingMetadata(
        "settings", "power.onSensorFault", null, StringCasing.AllLower, "RTD Fault Power", 8, null,
        SettingCategory.Control, SettingPermission.ReadWrite, SettingLevel.Advanced, typeof(decimal),
        true, true, InheritFrom.None, null, -1, null, false, null, null, 0, Unit.Amps, 0, 0, null)]
    [DeviceCompatibility(
        DeviceType.TCM2 | DeviceType.TCM18 | DeviceType.DCM |
        DeviceType.GenesisPanel485 |
        DeviceType.HTC | DeviceType.HTC3 |
        DeviceType.GenesisDuo | DeviceType.GenesisDuoWithLimiter)]
    PowerOnSensorFault = 602,

    /// <summary>
    /// Numbered 606 with 603 and 604 unused. It has 1 before Unit.Amps, where PowerOnSensorFault
    /// has 0.
    /// </summary>
    [EmbryxSettingMetadata(
        "settings", "power.maximum", null, StringCasing.AllLower, "Max Power Setpoint", 9, null,
        SettingCategory.Control, SettingPermission.ReadWrite, SettingLevel.Advanced, typeof(decimal),
        true, true, InheritFrom.None, null, -1, null, false, null, null, 1, Unit.Amps, 0, 0, null)]
    [DeviceCompatibility(
        DeviceType.T2000 |
        DeviceType.HTC | DeviceType.HTC3 |
        DeviceType.NV920 | DeviceType.NGC30_Module)]
    PowerMaximum = 606,

    #endregion Power: 600-699

    #region Alarms: 800-899

    /// <summary>
    /// Typed Values.TripManagementSetting and tagged DeviceType.None. The per-quantity trip
    /// switches below use different value types.
    /// </summary>
    [EmbryxSettingMetadata(
        "settings", "alarms.tripManagement", null, StringCasing.AllLower, "Alarm Trip Management", 8, null,
        SettingCategory.Control, SettingPermission.ReadWrite, SettingLevel.Advanced, typeof(Values.TripManagementSetting),
        true, true, InheritFrom.None, null, -1, null, false, null, null, 0, Unit.Empty, 0, 0, null)]
    [DeviceCompatibility(DeviceType.None)]
    AlarmsTripManagement = 800,

    /// <summary>
    /// The three tripEnable.* members are numbered 810, 820 and 830, ten apart. They share
    /// Values.GlobalTripSetting and the DCM | GenesisDuo | GenesisDuoWithLimiter device set.
    /// </summary>
    [EmbryxSettingMetadata(
        "settings", "tripEnable.groundTrip", null, StringCasing.AllLower, "Enable Ground Trip", 10, null,
        SettingCategory.Control, SettingPermission.ReadWrite, SettingLevel.Advanced, typeof(Values.GlobalTripSetting),
        true, true, InheritFrom.None, null, -1, null, false, null, null, 0, Unit.Empty, 0, 0, null)]
    [DeviceCompatibility(DeviceType.DCM | DeviceType.GenesisDuo | DeviceType.GenesisDuoWithLimiter)]
    TripEnableGroundTrip = 810,

    /// <summary>
    /// The middle of the three tripEnable.* switches, with integer 11 after the display text
    /// between 10 and 12.
    /// </summary>
    [EmbryxSettingMetadata(
        "settings", "tripEnable.highCurrentTrip", null, StringCasing.AllLower, "Enable High Current Trip", 11, null,
        SettingCategory.Control, SettingPermission.ReadWrite, SettingLevel.Advanced, typeof(Values.GlobalTripSetting),
        true, true, InheritFrom.None, null, -1, null, false, null, null, 0, Unit.Empty, 0, 0, null)]
    [DeviceCompatibility(DeviceType.DCM | DeviceType.GenesisDuo | DeviceType.GenesisDuoWithLimiter)]
    TripEnableHighCurrentTrip = 820,

    /// <summary>
    /// Numbered 830, which leaves AlarmsGroundCurrentTripData to take 831 right after it.
    /// </summary>
    [EmbryxSettingMetadata(
        "settings", "tripEnable.highTempTrip", null, StringCasing.AllLower, "Enable High Temperature Trip", 12, null,
        SettingCategory.Control, SettingPermission.ReadWrite, SettingLevel.Advanced, typeof(Values.GlobalTripSetting),
        true, true, InheritFrom.None, null, -1, null, false, null, null, 0, Unit.Empty, 0, 0, null)]
    [DeviceCompatibility(DeviceType.DCM | DeviceType.GenesisDuo | DeviceType.GenesisDuoWithLimiter)]
    TripEnableHighTempTrip = 830,

    /// <summary>
    /// Read-only int in Unit.Milliamps, tagged with the two GenesisDuo variants.
    /// </summary>
    [EmbryxSettingMetadata(
        "settings", "alarms.groundCurrent.trip.data", null, StringCasing.AllLower, "Ground Current At Trip", 1, null,
        SettingCategory.Other, SettingPermission.CanRead, SettingLevel.Advanced, typeof(int),
        true, true, InheritFrom.None, null, -1, null, false, null, null, 0, Unit.Milliamps, 0, 0, null)]
    [DeviceCompatibility(DeviceType.GenesisDuo | DeviceType.GenesisDuoWithLimiter)]
    AlarmsGroundCurrentTripData = 831,

    /// <summary>
    /// Mirrors AlarmsGroundCurrentTripData at 832, also in Milliamps although the heater current
    /// settings elsewhere use Amps.
    /// </summary>
    [EmbryxSettingMetadata(
        "settings", "alarms.current.trip.data", null, StringCasing.AllLower, "Heater Current At Trip", 1, null,
        SettingCategory.Other, SettingPermission.CanRead, SettingLevel.Advanced, typeof(int),
        true, true, InheritFrom.None, null, -1, null, false, null, null, 0, Unit.Milliamps, 0, 0, null)]
    [DeviceCompatibility(DeviceType.GenesisDuo | DeviceType.GenesisDuoWithLimiter)]
    AlarmsCurrentTripData = 832,

    #region Alarms: Current

    /// <summary>
    /// Numbered 511 although it sits inside the 800–899 region; only the explicit number counts. It
    /// is a decimal with 1 before Unit.Amps at level Basic.
    /// </summary>
    [EmbryxSettingMetadata(
        "settings", "current.highTrip", null, StringCasing.AllLower, "High Current Trip", 0, null,
        SettingCategory.Current, SettingPermission.ReadWrite, SettingLevel.Basic, typeof(decimal),
        true, true, InheritFrom.None, null, -1, null, false, null, null, 1, Unit.Amps, 0, 0, null)]
    [DeviceCompatibility(
        DeviceType.TCM2 | DeviceType.TCM18 | DeviceType.DCM |
        DeviceType.GenesisPanel485 |
        DeviceType.GenesisDuo | DeviceType.GenesisDuoWithLimiter)]
    CurrentHighTrip = 511,

    /// <summary>
    /// Covers a wide device set, including T2000, HTC, NV920 and the TS models. The decimal value
    /// is in Amps with 1 before the unit.
    /// </summary>
    [EmbryxSettingMetadata(
        "settings", "current.highAlarm", null, StringCasing.AllLower, "High Current Alarm", 1, null,
        SettingCategory.Current, SettingPermission.ReadWrite, SettingLevel.Basic, typeof(decimal),
        true, true, InheritFrom.None, null, -1, null, false, null, null, 1, Unit.Amps, 0, 0, null)]
    [DeviceCompatibility(
        DeviceType.TC101 | DeviceType.TC202 |
        DeviceType.TC1818 | DeviceType.TC1818_SR | DeviceType.TCM2 | DeviceType.TCM18 | DeviceType.DCM |
        DeviceType.GenesisPanel485 |
        DeviceType.T2000 |
        DeviceType.HTC | DeviceType.HTC3 |
        DeviceType.NV920 | DeviceType.NGC30_Module |
        DeviceType.TS101 | DeviceType.TS202 | DeviceType.TS366 | DeviceType.AS_TS366 | DeviceType.TS566 |
        DeviceType.GenesisDuo | DeviceType.GenesisDuoWithLimiter)]
    CurrentHighAlarm = 512,

    /// <summary>
    /// Its device list matches CurrentHighAlarm's plus NV910. It also carries
    /// LowCurrentAlarmValueRanges, the only value-range attribute among the current alarms.
    /// </summary>
    [EmbryxSettingMetadata(
        "settings", "current.lowAlarm", null, StringCasing.AllLower, "Low Current Alarm", 2, null,
        SettingCategory.Current, SettingPermission.ReadWrite, SettingLevel.Basic, typeof(decimal),
        true, true, InheritFrom.None, null, -1, null, false, null, null, 1, Unit.Amps, 0, 0, null)]
    [DeviceCompatibility(
        DeviceType.TC101 | DeviceType.TC202 |
        DeviceType.TC1818 | DeviceType.TC1818_SR | DeviceType.TCM2 | DeviceType.TCM18 | DeviceType.DCM |
        DeviceType.GenesisPanel485 |
        DeviceType.T2000 |
        DeviceType.HTC | DeviceType.HTC3 |
        DeviceType.NV910 | DeviceType.NV920 | DeviceType.NGC30_Module |
        DeviceType.TS101 | DeviceType.TS202 | DeviceType.TS366 | DeviceType.AS_TS366 | DeviceType.TS566 |
        DeviceType.GenesisDuo | DeviceType.GenesisDuoWithLimiter)]
    [Attributes.ValueRanges(ValueRangeDictionaries.LowCurrentAlarmValueRanges)]
    CurrentLowAlarm = 513,

    /// <summary>
    /// Numbered 515, leaving 514 unused. It keeps the Amps unit and the 1 before it from the alarm
    /// thresholds.
    /// </summary>
    [EmbryxSettingMetadata(
        "settings", "current.alarmHysteresis", null, StringCasing.AllLower, "Current Alarm Hysteresis", 3, null,
        SettingCategory.Current, SettingPermission.ReadWrite, SettingLevel.Basic, typeof(decimal),
        true, true, InheritFrom.None, null, -1, null, false, null, null, 1, Unit.Amps, 0, 0, null)]
    [DeviceCompatibility(DeviceType.None)]
    CurrentAlarmHysteresis = 515,

    /// <summary>
    /// A uint in Seconds with DeviceType.None. Separate high and low delays (517, 518) are what the
    /// listed devices carry.
    /// </summary>
    [EmbryxSettingMetadata(
        "settings", "current.alarmDelay", null, StringCasing.AllLower, "Current Alarm Delay", 4, null,
        SettingCategory.Current, SettingPermission.ReadWrite, SettingLevel.Basic, typeof(uint),
        true, true, InheritFrom.None, null, -1, null, false, null, null, 0, Unit.Seconds, 0, 0, null)]
    [DeviceCompatibility(DeviceType.None)]
    CurrentAlarmDelay = 516,

    /// <summary>
    /// Tagged T2000 | HTC | HTC3 | NV920, the same device set as CurrentLowAlarmDelay below.
    /// </summary>
    [EmbryxSettingMetadata(
        "settings", "current.highAlarm.delay", null, StringCasing.AllLower, "High Current Alarm Delay", 5, null,
        SettingCategory.Current, SettingPermission.ReadWrite, SettingLevel.Basic, typeof(uint),
        true, true, InheritFrom.None, null, -1, null, false, null, null, 0, Unit.Seconds, 0, 0, null)]
    [DeviceCompatibility(
        DeviceType.T2000 |
        DeviceType.HTC | DeviceType.HTC3 |
        DeviceType.NV920)]
    CurrentHighAlarmDelay = 517,

    /// <summary>
    /// Same device set and uint seconds as CurrentHighAlarmDelay, differing only in key, display
    /// text, integer and number.
    /// </summary>
    [EmbryxSettingMetadata(
        "settings", "current.lowAlarm.delay", null, StringCasing.AllLower, "Low Current Alarm Delay", 6, null,
        SettingCategory.Current, SettingPermission.ReadWrite, SettingLevel.Basic, typeof(uint),
        true, true, InheritFrom.None, null, -1, null, false, null, null, 0, Unit.Seconds, 0, 0, null)]
    [DeviceCompatibility(DeviceType.T2000 | DeviceType.HTC | DeviceType.HTC3 | DeviceType.NV920)]
    CurrentLowAlarmDelay = 518,

    /// <summary>
    /// Typed bool, like TemperatureAlarmsTripManagement (549). The ground-current counterpart (527)
    /// uses an enum from Values instead.
    /// </summary>
    [EmbryxSettingMetadata(
        "settings", "current.alarms.tripManagement", null, StringCasing.AllLower, "Trip On High Current", 0, null,
        SettingCategory.Current, SettingPermission.ReadWrite, SettingLevel.Advanced, typeof(bool),
        true, true, InheritFrom.None, null, -1, null, false, null, null, 0, Unit.Empty, 0, 0, null)]
    [DeviceCompatibility(DeviceType.None)]
    CurrentAlarmsTripManagement = 519,

    #endregion Alarms: Current

    #region Alarms: Ground Current

    /// <summary>
    /// Uses Unit.Milliamps with 0 before the unit, where the current trip uses Amps with 1. Numbers
    /// 520, 523 and 524 are unused.
    /// </summary>
    [EmbryxSettingMetadata(
        "settings", "groundCurrent.highTrip", null, StringCasing.AllLower, "High Ground Current Trip", 0, null,
        SettingCategory.GroundCurrent, SettingPermission.ReadWrite, SettingLevel.Basic, typeof(decimal),
        true, true, InheritFrom.None, null, -1, null, false, null, null, 0, Unit.Milliamps, 0, 0, null)]
    [DeviceCompatibility(DeviceType.TCM2 | DeviceType.TCM18 | DeviceType.DCM | DeviceType.GenesisPanel485 | DeviceType.T2000 | DeviceType.HTC | DeviceType.HTC3 | DeviceType.NV910 | DeviceType.NV920 | DeviceType.NGC30_Module | DeviceType.GenesisDuo | DeviceType.GenesisDuoWithLimiter)]
    GroundCurrentHighTrip = 521,

    /// <summary>
    /// Its device set matches CurrentLowAlarm's apart from the value-range attribute, which this
    /// member does not have.
    /// </summary>
    [EmbryxSettingMetadata(
        "settings", "groundCurrent.highAlarm", null, StringCasing.AllLower, "High Ground Current Alarm", 1, null,
        SettingCategory.GroundCurrent, SettingPermission.ReadWrite, SettingLevel.Basic, typeof(decimal),
        true, true, InheritFrom.None, null, -1, null, false, null, null, 0, Unit.Milliamps, 0, 0, null)]
    [DeviceCompatibility(
        DeviceType.TC101 | DeviceType.TC202 |
        DeviceType.TC1818 | DeviceType.TC1818_SR | DeviceType.TCM2 | DeviceType.TCM18 | DeviceType.DCM |
        DeviceType.GenesisPanel485 |
        DeviceType.T2000 |
        DeviceType.HTC | DeviceType.HTC3 |
        DeviceType.NV910 | DeviceType.NV920 | DeviceType.NGC30_Module |
        DeviceType.TS101 | DeviceType.TS202 | DeviceType.TS366 | DeviceType.AS_TS366 | DeviceType.TS566 |
        DeviceType.GenesisDuo | DeviceType.GenesisDuoWithLimiter)]
    GroundCurrentHighAlarm = 522,

    /// <summary>
    /// Its key is under groundCurrent and it sits in this block, but its category is Current, not
    /// GroundCurrent. Grouping by category therefore places it with the current settings.
    /// </summary>
    [EmbryxSettingMetadata(
        "settings", "groundCurrent.alarmHysteresis", null, StringCasing.AllLower, "Ground Current Alarm Hysteresis", 2, null,
        SettingCategory.Current, SettingPermission.ReadWrite, SettingLevel.Basic, typeof(decimal),
        true, true, InheritFrom.None, null, -1, null, false, null, null, 0, Unit.Milliamps, 0, 0, null)]
    [DeviceCompatibility(DeviceType.None)]
    GroundCurrentAlarmHysteresis = 525,

    /// <summary>
    /// A uint in Seconds on T2000 | HTC | HTC3 | NV920, the same device set as the current alarm
    /// delays.
    /// </summary>
    [EmbryxSettingMetadata(
        "settings", "groundCurrent.highAlarm.delay", null, StringCasing.AllLower, "High Ground Current Alarm Delay", 3, null,
        SettingCategory.GroundCurrent, SettingPermission.ReadWrite, SettingLevel.Basic, typeof(uint),
        true, true, InheritFrom.None, null, -1, null, false, null, null, 0, Unit.Seconds, 0, 0, null)]
    [DeviceCompatibility(DeviceType.T2000 | DeviceType.HTC | DeviceType.HTC3 | DeviceType.NV920)]
    GroundCurrentHighAlarmDelay = 526,

    /// <summary>
    /// Tagged NGC30_Module alone. Its value is an enum type from Values rather than the bool used
    /// by the current and temperature trip switches.
    /// </summary>
    [EmbryxSettingMetadata(
        "settings", "groundCurrent.alarms.tripManagement", null, StringCasing.AllLower, "Trip On High Ground Current", 1, null,
        SettingCategory.GroundCurrent, SettingPermission.ReadWrite, SettingLevel.Advanced, typeof(Values.NVentGroundCurrentTripManagementSetting),
        true, true, InheritFrom.None, null, -1, null, false, null, null, 0, Unit.Empty, 0, 0, null)]
    [DeviceCompatibility(DeviceType.NGC30_Module)]
    GroundCurrentAlarmsTripManagement = 527,

    #endregion Alarms: Ground Current

    #region Alarms: Temperature

    /// <summary>
    /// Numbered 531, the first temperature member. Its device list includes the ECM_* variants and
    /// Limiter, and the decimal value has 1 before Unit.Celsius.
    /// </summary>
    [EmbryxSettingMetadata(
        "settings", "temperature.highTrip", null, StringCasing.AllLower, "High Temperature Trip", 1, null,
        SettingCategory.Temperature, SettingPermission.ReadWrite, SettingLevel.Basic, typeof(decimal),
        true, true, InheritFrom.None, null, -1, null, false, null, null, 1, Unit.Celsius, 0, 0, null)]
    [DeviceCompatibility(
        DeviceType.ECM_C | DeviceType.ECM_CL | DeviceType.ECM_CH | DeviceType.ECM_L |
        DeviceType.TCM2 | DeviceType.TCM18 | DeviceType.DCM |
        DeviceType.GenesisPanel485 |
        DeviceType.HTC | DeviceType.HTC3 |
        DeviceType.NGC30_Module |
        DeviceType.GenesisDuo | DeviceType.GenesisDuoWithLimiter | DeviceType.Limiter)]
    TemperatureHighTrip = 531,

    /// <summary>
    /// Includes ECM_CH and SteamController. ECM_CH is the one ECM variant that TemperatureMaximum
    /// below leaves out.
    /// </summary>
    [EmbryxSettingMetadata(
        "settings", "temperature.highAlarm", null, StringCasing.AllLower, "High Temperature Alarm", 2, null,
        SettingCategory.Temperature, SettingPermission.ReadWrite, SettingLevel.Basic, typeof(decimal),
        true, true, InheritFrom.None, null, -1, null, false, null, null, 1, Unit.Celsius, 0, 0, null)]
    [DeviceCompatibility(
        DeviceType.TC101 | DeviceType.TC202 | DeviceType.TC1818 | DeviceType.TC1818_SR | DeviceType.ECM_CH | DeviceType.TCM2 | DeviceType.TCM18 | DeviceType.DCM |
        DeviceType.GenesisPanel485 |
        DeviceType.T2000 |
        DeviceType.HTC | DeviceType.HTC3 |
        DeviceType.NV910 | DeviceType.NV920 | DeviceType.NGC30_Module |
        DeviceType.TS101 | DeviceType.TS202 | DeviceType.TS366 | DeviceType.AS_TS366 | DeviceType.TS566 |
        DeviceType.SteamController |
        DeviceType.GenesisDuo | DeviceType.GenesisDuoWithLimiter)]
    TemperatureHighAlarm = 532,

    /// <summary>
    /// The display text "Control Band" does not follow the key "temperature.maximum". Its ECM list
    /// is ECM_C, ECM_CL and ECM_L, without ECM_CH.
    /// </summary>
    [EmbryxSettingMetadata(
        "settings", "temperature.maximum", null, StringCasing.AllLower, "Control Band", 3, null,
        SettingCategory.Temperature, SettingPermission.ReadWrite, SettingLevel.Basic, typeof(decimal),
        true, true, InheritFrom.None, null, -1, null, false, null, null, 1, Unit.Celsius, 0, 0, null)]
    [DeviceCompatibility(
        DeviceType.TC101 | DeviceType.TC202 | DeviceType.TC1818 | DeviceType.TC1818_SR | DeviceType.ECM_C | DeviceType.ECM_CL | DeviceType.ECM_L | DeviceType.TCM2 | DeviceType.TCM18 | DeviceType.DCM |
        DeviceType.GenesisPanel485 |
        DeviceType.T2000 |
        DeviceType.HTC | DeviceType.HTC3 |
        DeviceType.NV910 | DeviceType.NV920 | DeviceType.NGC30_Module |
        DeviceType.TS101 | DeviceType.TS202 | DeviceType.TS366 | DeviceType.AS_TS366 | DeviceType.TS566 |
        DeviceType.GenesisDuo | DeviceType.GenesisDuoWithLimiter)]
    TemperatureMaximum = 533,

    /// <summary>
    /// Lists all four ECM_* variants, the widest ECM coverage among the temperature settings.
    /// </summary>
    [EmbryxSettingMetadata(
        "settings", "temperature.maintain", null, StringCasing.AllLower, "Maintain Temperature", 4, null,
        SettingCategory.Temperature, SettingPermission.ReadWrite, SettingLevel.Basic, typeof(decimal),
        true, true, InheritFrom.None, null, -1, null, false, null, null, 1, Unit.Celsius, 0, 0, null)]
    [DeviceCompatibility(
        DeviceType.TC101 | DeviceType.TC202 | DeviceType.TC1818 | DeviceType.TC1818_SR | DeviceType.ECM_C | DeviceType.ECM_CL | DeviceType.ECM_CH | DeviceType.ECM_L | DeviceType.TCM2 | DeviceType.TCM18 | DeviceType.DCM |
        DeviceType.GenesisPanel485 |
        DeviceType.T2000 |
        DeviceType.HTC | DeviceType.HTC3 |
        DeviceType.NV910 | DeviceType.NV920 | DeviceType.NGC30_Module |
        DeviceType.TS101 | DeviceType.TS202 | DeviceType.TS366 | DeviceType.AS_TS366 | DeviceType.TS566 |
        DeviceType.GenesisDuo | DeviceType.GenesisDuoWithLimiter)]
    TemperatureMaintain = 534,

    /// <summary>
    /// Its device list matches TemperatureMaximum's plus SteamController.
    /// </summary>
    [EmbryxSettingMetadata(
        "settings", "temperature.lowAlarm", null, StringCasing.AllLower, "Low Temperature Alarm", 5, null,
        SettingCategory.Temperature, SettingPermission.ReadWrite, SettingLevel.Basic, typeof(decimal),
        true, true, InheritFrom.None, null, -1, null, false, null, null, 1, Unit.Celsius, 0, 0, null)]
    [DeviceCompatibility(
        DeviceType.TC101 | DeviceType.TC202 | DeviceType.TC1818 | DeviceType.TC1818_SR | DeviceType.ECM_C | DeviceType.ECM_CL | DeviceType.ECM_L | DeviceType.TCM2 | DeviceType.TCM18 | DeviceType.DCM |
        DeviceType.GenesisPanel485 |
        DeviceType.T2000 |
        DeviceType.HTC | DeviceType.HTC3 |
        DeviceType.NV910 | DeviceType.NV920 | DeviceType.NGC30_Module |
        DeviceType.TS101 | DeviceType.TS202 | DeviceType.TS366 | DeviceType.AS_TS366 | DeviceType.TS566 |
        DeviceType.SteamController |
        DeviceType.GenesisDuo | DeviceType.GenesisDuoWithLimiter)]
    TemperatureLowAlarm = 535,

    /// <summary>
    /// Shares the display text "Limiter High Temperature Trip" and the ECM_CL | ECM_L device set
    /// with LimiterTemperatureTrip (560). Only the key and the number tell the two apart.
    /// </summary>
    [EmbryxSettingMetadata(
        "settings", "temperature.limiterTrip", null, StringCasing.AllLower, "Limiter High Temperature Trip", 6, null,
        SettingCategory.Temperature, SettingPermission.ReadWrite, SettingLevel.Advanced, typeof(decimal),
        true, true, InheritFrom.None, null, -1, null, false, null, null, 1, Unit.Celsius, 0, 0, null)]
    [DeviceCompatibility(DeviceType.ECM_CL | DeviceType.ECM_L)]
    TemperatureLimiterTrip = 536,

    /// <summary>
    /// Tagged DeviceType.None, unlike the other limiter members on either side of it, which list
    /// ECM_CL | ECM_L.
    /// </summary>
    [EmbryxSettingMetadata(
        "settings", "temperature.limiter", null, StringCasing.AllLower, "Limiter Setpoint", 7, null,
        SettingCategory.Temperature, SettingPermission.ReadWrite, SettingLevel.Advanced, typeof(decimal),
        true, true, InheritFrom.None, null, -1, null, false, null, null, 1, Unit.Celsius, 0, 0, null)]
    [DeviceCompatibility(DeviceType.None)]
    TemperatureLimiter = 537,

    /// <summary>
    /// Its counterpart LimiterTemperatureMaximum (561) has the display text "Limiter Temperature
    /// Maximum" with the words in a different order, and the same devices.
    /// </summary>
    [EmbryxSettingMetadata(
        "settings", "temperature.limiterMaximum", null, StringCasing.AllLower, "Limiter Maximum Temperature", 8, null,
        SettingCategory.Temperature, SettingPermission.ReadWrite, SettingLevel.Advanced, typeof(decimal),
        true, true, InheritFrom.None, null, -1, null, false, null, null, 1, Unit.Celsius, 0, 0, null)]
    [DeviceCompatibility(DeviceType.ECM_CL | DeviceType.ECM_L)]
    TemperatureLimiterMaximum = 538,

    /// <summary>
    /// Shares the display text "Proportional Band" with TemperatureMaximumProp (544). This one is
    /// Advanced and T2000-only, while that one is Basic and tagged HTC | HTC3 | NV920.
    /// </summary>
    [EmbryxSettingMetadata(
        "settings", "temperature.proportional", null, StringCasing.AllLower, "Proportional Band", 9, null,
        SettingCategory.Temperature, SettingPermission.ReadWrite, SettingLevel.Advanced, typeof(decimal),
        true, true, InheritFrom.None, null, -1, null, false, null, null, 1, Unit.Celsius, 0, 0, null)]
    [DeviceCompatibility(DeviceType.T2000)]
    TemperatureProportional = 539,

    /// <summary>
    /// A uint in Seconds. Numbers 540 and 541 are taken by the high and low delays, and 542 is
    /// unused.
    /// </summary>
    [EmbryxSettingMetadata(
        "settings", "temperature.highAlarm.delay", null, StringCasing.AllLower, "High Temperature Alarm Delay", 10, null,
        SettingCategory.Temperature, SettingPermission.ReadWrite, SettingLevel.Basic, typeof(uint),
        true, true, InheritFrom.None, null, -1, null, false, null, null, 0, Unit.Seconds, 0, 0, null)]
    [DeviceCompatibility(
        DeviceType.T2000 |
        DeviceType.HTC | DeviceType.HTC3 |
        DeviceType.NV920 | DeviceType.NGC30_Module)]
    TemperatureHighAlarmDelay = 540,

    /// <summary>
    /// Same device set as the other low alarm delays: T2000 | HTC | HTC3 | NV920.
    /// </summary>
    [EmbryxSettingMetadata(
        "settings", "temperature.lowAlarm.delay", null, StringCasing.AllLower, "Low Temperature Alarm Delay", 11, null,
        SettingCategory.Temperature, SettingPermission.ReadWrite, SettingLevel.Basic, typeof(uint),
        true, true, InheritFrom.None, null, -1, null, false, null, null, 0, Unit.Seconds, 0, 0, null)]
    [DeviceCompatibility(DeviceType.T2000 | DeviceType.HTC | DeviceType.HTC3 | DeviceType.NV920)]
    TemperatureLowAlarmDelay = 541,

    /// <summary>
    /// The only member tagged DeviceType.ECM itself rather than one of the ECM_* variants.
    /// </summary>
    [EmbryxSettingMetadata(
        "settings", "temperature.trip", null, StringCasing.AllLower, "Internal High Temperature Trip", 12, null,
        SettingCategory.Temperature, SettingPermission.ReadWrite, SettingLevel.Advanced, typeof(decimal),
        true, true, InheritFrom.None, null, -1, null, false, null, null, 1, Unit.Celsius, 0, 0, null)]
    [DeviceCompatibility(DeviceType.ECM)]
    TemperatureTrip = 543,

    /// <summary>
    /// At level Basic, unlike TemperatureProportional, with which it shares its display text.
    /// </summary>
    [EmbryxSettingMetadata(
        "settings", "temperature.maximum.prop", null, StringCasing.AllLower, "Proportional Band", 13, null,
        SettingCategory.Temperature, SettingPermission.ReadWrite, SettingLevel.Basic, typeof(decimal),
        true, true, InheritFrom.None, null, -1, null, false, null, null, 1, Unit.Celsius, 0, 0, null)]
    [DeviceCompatibility(DeviceType.HTC | DeviceType.HTC3 | DeviceType.NV920)]
    TemperatureMaximumProp = 544,

    /// <summary>
    /// The integer after the display text is 14, the same as TemperatureHighAlarmLocalDelay's. That
    /// slot repeats within the category, so it does not give each member a distinct position.
    /// </summary>
    [EmbryxSettingMetadata(
        "settings", "temperature.highAlarm.local", null, StringCasing.AllLower, "Local High Temperature Alarm", 14, null,
        SettingCategory.Temperature, SettingPermission.ReadWrite, SettingLevel.Basic, typeof(decimal),
        true, true, InheritFrom.None, null, -1, null, false, null, null, 1, Unit.Celsius, 0, 0, null)]
    [DeviceCompatibility(DeviceType.HTC | DeviceType.HTC3)]
    TemperatureHighAlarmLocal = 545,

    /// <summary>
    /// Uses 15 in the integer slot, as TemperatureLowAlarmLocalDelay also does.
    /// </summary>
    [EmbryxSettingMetadata(
        "settings", "temperature.lowAlarm.local", null, StringCasing.AllLower, "Local Low Temperature Alarm", 15, null,
        SettingCategory.Temperature, SettingPermission.ReadWrite, SettingLevel.Basic, typeof(decimal),
        true, true, InheritFrom.None, null, -1, null, false, null, null, 1, Unit.Celsius, 0, 0, null)]
    [DeviceCompatibility(DeviceType.HTC | DeviceType.HTC3)]
    TemperatureLowAlarmLocal = 546,

    /// <summary>
    /// A uint in Seconds tagged HTC | HTC3, the pair it shares with the local alarm thresholds.
    /// </summary>
    [EmbryxSettingMetadata(
        "settings", "temperature.highAlarm.local.delay", null, StringCasing.AllLower, "Local High Temperature Alarm Delay", 14, null,
        SettingCategory.Temperature, SettingPermission.ReadWrite, SettingLevel.Basic, typeof(uint),
        true, true, InheritFrom.None, null, -1, null, false, null, null, 0, Unit.Seconds, 0, 0, null)]
    [DeviceCompatibility(DeviceType.HTC | DeviceType.HTC3)]
    TemperatureHighAlarmLocalDelay = 547,

    /// <summary>
    /// The last of the four local alarm members (545–548), all tagged HTC | HTC3.
    /// </summary>
    [EmbryxSettingMetadata(
        "settings", "temperature.lowAlarm.local.delay", null, StringCasing.AllLower, "Local Low Temperature Alarm Delay", 15, null,
        SettingCategory.Temperature, SettingPermission.ReadWrite, SettingLevel.Basic, typeof(uint),
        true, true, InheritFrom.None, null, -1, null, false, null, null, 0, Unit.Seconds, 0, 0, null)]
    [DeviceCompatibility(DeviceType.HTC | DeviceType.HTC3)]
    TemperatureLowAlarmLocalDelay = 548,

    /// <summary>
    /// Numbered 707 although declared in the temperature block, and its category is Control. The
    /// number fills the gap between RelayType (706) and ControlMethodRtd (708).
    /// </summary>
    [EmbryxSettingMetadata(
        "settings", "temperature.controlMode", null, StringCasing.AllLower, "Control Mode", 0, null,
        SettingCategory.Control, SettingPermission.ReadWrite, SettingLevel.Advanced, typeof(Values.ControlModeSetting),
        true, true, InheritFrom.None, null, -1, null, false, null, null, 0, Unit.Empty, 0, 0, null)]
    [DeviceCompatibility(DeviceType.HTC | DeviceType.HTC3)]
    TemperatureControlMode = 707,

    /// <summary>
    /// A bool with DeviceType.None, numbered 549, the last number in the 531–549 run.
    /// </summary>
    [EmbryxSettingMetadata(
        "settings", "temperature.alarms.tripManagement", null, StringCasing.AllLower, "Trip On High Temperature", 1, null,
        SettingCategory.Temperature, SettingPermission.ReadWrite, SettingLevel.Advanced, typeof(bool),
        true, true, InheritFrom.None, null, -1, null, false, null, null, 0, Unit.Empty, 0, 0, null)]
    [DeviceCompatibility(DeviceType.None)]
    TemperatureAlarmsTripManagement = 549,

    /// <summary>
    /// Numbered 560 with 550 to 559 unused. See TemperatureLimiterTrip for the shared display text.
    /// </summary>
    [EmbryxSettingMetadata(
        "settings", "limiter.temperatureTrip", null, StringCasing.AllLower, "Limiter High Temperature Trip", 1, null,
        SettingCategory.Temperature, SettingPermission.ReadWrite, SettingLevel.Advanced, typeof(decimal),
        true, true, InheritFrom.None, null, -1, null, false, null, null, 1, Unit.Celsius, 0, 0, null)]
    [DeviceCompatibility(DeviceType.ECM_CL | DeviceType.ECM_L)]
    LimiterTemperatureTrip = 560,

    /// <summary>
    /// Uses key "limiter.temperatureMaximum" where TemperatureLimiterMaximum uses
    /// "temperature.limiterMaximum". Both have the same devices.
    /// </summary>
    [EmbryxSettingMetadata(
        "settings", "limiter.temperatureMaximum", null, StringCasing.AllLower, "Limiter Temperature Maximum", 2, null,
        SettingCategory.Temperature, SettingPermission.ReadWrite, SettingLevel.Advanced, typeof(decimal),
        true, true, InheritFrom.None, null, -1, null, false, null, null, 1, Unit.Celsius, 0, 0, null)]
    [DeviceCompatibility(DeviceType.ECM_CL | DeviceType.ECM_L)]
    LimiterTemperatureMaximum = 561,

    #endregion Alarms: Temperature

    #region Alarms: Contactor Cycle
    /// <summary>
    /// An int count with Unit.Empty in category Other, numbered 900 inside the alarms block.
    /// </summary>
    [EmbryxSettingMetadata(
        "settings", "contactorCycle.highAlarm", null, StringCasing.AllLower, "Contactor Cycle Alarm Count", 12, null,
        SettingCategory.Other, SettingPermission.ReadWrite, SettingLevel.Basic, typeof(int),
        true, true, InheritFrom.None, null, -1, null, false, null, null, 0, Unit.Empty, 0, 0, null)]
    [DeviceCompatibility(DeviceType.T2000 | DeviceType.NV910 | DeviceType.NV920 | DeviceType.NGC30_Module)]
    ContactorCycleHighAlarm = 900,

    #endregion Alarms: Contactor Cycle

    #region Alarms: Voltage

    /// <summary>
    /// A decimal in Volts with 1 before the unit, tagged T2000 | NV920 | NGC30_Module.
    /// </summary>
    [EmbryxSettingMetadata(
        "settings", "voltage.highAlarm", null, StringCasing.AllLower, "High Voltage Alarm", 2, null,
        SettingCategory.Voltage, SettingPermission.ReadWrite, SettingLevel.Basic, typeof(decimal),
        true, true, InheritFrom.None, null, -1, null, false, null, null, 1, Unit.Volts, 0, 0, null)]
    [DeviceCompatibility(DeviceType.T2000 | DeviceType.NV920 | DeviceType.NGC30_Module)]
    VoltageHighAlarm = 920,

    /// <summary>
    /// Same shape as VoltageHighAlarm. The two thresholds share the device set.
    /// </summary>
    [EmbryxSettingMetadata(
        "settings", "voltage.lowAlarm", null, StringCasing.AllLower, "Low Voltage Alarm", 3, null,
        SettingCategory.Voltage, SettingPermission.ReadWrite, SettingLevel.Basic, typeof(decimal),
        true, true, InheritFrom.None, null, -1, null, false, null, null, 1, Unit.Volts, 0, 0, null)]
    [DeviceCompatibility(DeviceType.T2000 | DeviceType.NV920 | DeviceType.NGC30_Module)]
    VoltageLowAlarm = 921,

    /// <summary>
    /// One of two members typed ushort, with VoltageLowAlarmDelay. Its delays top out at 65535
    /// seconds, about 18.2 hours (65535 / 3600), where the uint delays elsewhere reach far higher.
    /// Its device set drops NGC30_Module.
    /// </summary>
    [EmbryxSettingMetadata(
        "settings", "voltage.highAlarm.delay", null, StringCasing.AllLower, "High Voltage Alarm Delay", 2, null,
        SettingCategory.Voltage, SettingPermission.ReadWrite, SettingLevel.Basic, typeof(ushort),
        true, true, InheritFrom.None, null, -1, null, false, null, null, 0, Unit.Seconds, 0, 0, null)]
    [DeviceCompatibility(DeviceType.T2000 | DeviceType.NV920)]
    VoltageHighAlarmDelay = 922,

    /// <summary>
    /// The ushort pair ends at 923. The resistance members start at 942.
    /// </summary>
    [EmbryxSettingMetadata(
        "settings", "voltage.lowAlarm.delay", null, StringCasing.AllLower, "Low Voltage Alarm Delay", 3, null,
        SettingCategory.Voltage, SettingPermission.ReadWrite, SettingLevel.Basic, typeof(ushort),
        true, true, InheritFrom.None, null, -1, null, false, null, null, 0, Unit.Seconds, 0, 0, null)]
    [DeviceCompatibility(DeviceType.T2000 | DeviceType.NV920)]
    VoltageLowAlarmDelay = 923,

    #endregion Alarms: Voltage

    #region Alarms: Resistance

    /// <summary>
    /// A uint in Seconds, numbered 942 with 940 and 941 unused. It uses the same device set as the
    /// resistance thresholds.
    /// </summary>
    [EmbryxSettingMetadata(
        "settings", "resistance.highAlarm.delay", null, StringCasing.AllLower, "High Resistance Alarm Delay", 2, null,
        SettingCategory.Resistance, SettingPermission.ReadWrite, SettingLevel.Basic, typeof(uint),
        true, true, InheritFrom.None, null, -1, null, false, null, null, 0, Unit.Seconds, 0, 0, null)]
    [DeviceCompatibility(DeviceType.T2000 | DeviceType.HTC | DeviceType.HTC3 | DeviceType.NV920)]
    ResistanceHighAlarmDelay = 942,

    /// <summary>
    /// Same shape as ResistanceHighAlarmDelay, numbered one above it.
    /// </summary>
    [EmbryxSettingMetadata(
        "settings", "resistance.lowAlarm.delay", null, StringCasing.AllLower, "Low Resistance Alarm Delay", 3, null,
        SettingCategory.Resistance, SettingPermission.ReadWrite, SettingLevel.Basic, typeof(uint),
        true, true, InheritFrom.None, null, -1, null, false, null, null, 0, Unit.Seconds, 0, 0, null)]
    [DeviceCompatibility(DeviceType.T2000 | DeviceType.HTC | DeviceType.HTC3 | DeviceType.NV920)]
    ResistanceLowAlarmDelay = 943,

    /// <summary>
    /// A decimal in Ohms with 1 before the unit, one of four members in Unit.Ohms.
    /// </summary>
    [EmbryxSettingMetadata(
        "settings", "resistance.highAlarm", null, StringCasing.AllLower, "High Resistance Alarm", 4, null,
        SettingCategory.Resistance, SettingPermission.ReadWrite, SettingLevel.Basic, typeof(decimal),
        true, true, InheritFrom.None, null, -1, null, false, null, null, 1, Unit.Ohms, 0, 0, null)]
    [DeviceCompatibility(DeviceType.T2000 | DeviceType.HTC | DeviceType.HTC3 | DeviceType.NV920)]
    ResistanceHighAlarm = 944,

    /// <summary>
    /// Mirrors ResistanceHighAlarm at 945.
    /// </summary>
    [EmbryxSettingMetadata(
        "settings", "resistance.lowAlarm", null, StringCasing.AllLower, "Low Resistance Alarm", 5, null,
        SettingCategory.Resistance, SettingPermission.ReadWrite, SettingLevel.Basic, typeof(decimal),
        true, true, InheritFrom.None, null, -1, null, false, null, null, 1, Unit.Ohms, 0, 0, null)]
    [DeviceCompatibility(DeviceType.T2000 | DeviceType.HTC | DeviceType.HTC3 | DeviceType.NV920)]
    ResistanceLowAlarm = 945,

    /// <summary>
    /// Numbered 948, leaving 946 and 947 unused. The integer after the display text jumps to 7.
    /// </summary>
    [EmbryxSettingMetadata(
        "settings", "resistance.nominal", null, StringCasing.AllLower, "Nominal Resistance", 7, null,
        SettingCategory.Resistance, SettingPermission.ReadWrite, SettingLevel.Basic, typeof(decimal),
        true, true, InheritFrom.None, null, -1, null, false, null, null, 1, Unit.Ohms, 0, 0, null)]
    [DeviceCompatibility(DeviceType.T2000 | DeviceType.HTC | DeviceType.HTC3 | DeviceType.NV920)]
    ResistanceNominal = 948,

    #endregion Alarms: Resistance

    #endregion Alarms: 800-899

    #region Tests: 900 - 999

    /// <summary>
    /// The only member whose permission is CanWrite alone, and one of two whose booleans are true
    /// then false. It is in the "tests" group and tagged T2000.
    /// </summary>
    [EmbryxSettingMetadata(
        "tests", "selfTest", null, StringCasing.AllLower, "Test Tracing", 0, null,
        SettingCategory.Testing, SettingPermission.CanWrite, SettingLevel.Advanced, typeof(int),
        true, false, InheritFrom.None, null, -1, null, false, null, null, 0, Unit.Empty, 0, 0, null)]
    [DeviceCompatibility(DeviceType.T2000)]
    SelfTest = 960,

    /// <summary>
    /// A ReadWrite int with Unit.Empty, so nothing in the record states the unit of the interval.
    /// </summary>
    [EmbryxSettingMetadata(
        "tests", "circuitSelfTest.interval", null, StringCasing.AllLower, "Self Test Interval", 1, null,
        SettingCategory.Testing, SettingPermission.ReadWrite, SettingLevel.Advanced, typeof(int),
        true, true, InheritFrom.None, null, -1, null, false, null, null, 0, Unit.Empty, 0, 0, null)]
    [DeviceCompatibility(DeviceType.HTC | DeviceType.HTC3 | DeviceType.NGC30_Module)]
    CircuitSelfTestInterval = 961,

    #endregion Tests

    #region Unsorted / Outdated

    /// <summary>
    /// The only member in the "sensor" group. It is numbered 980 yet declared before 950–954, so
    /// Enum.GetValues returns it after them and after the test members.
    /// </summary>
    [EmbryxSettingMetadata(
        "sensor", "config.type", null, StringCasing.AllLower, "RTD Configuration", 0, null,
        SettingCategory.Configuration, SettingPermission.ReadWrite, SettingLevel.Advanced, typeof(Values.RtdControlModeSetting),
        true, true, InheritFrom.None, null, -1, null, false, null, null, 0, Unit.Empty, 0, 0, null)]
    [DeviceCompatibility(
        DeviceType.TC1818 | DeviceType.TC1818_SR | DeviceType.TCM18 | DeviceType.T2000)]
    ConfigType = 980,

    /// <summary>
    /// Numbered 950. The RTD members 950 to 954 sit below the test members 960 and 961 in value
    /// order.
    /// </summary>
    [EmbryxSettingMetadata(
        "settings", "rtd.source", null, StringCasing.AllLower, "RTD Source", 1, null,
        SettingCategory.RtdConfiguration, SettingPermission.ReadWrite, SettingLevel.Advanced, typeof(Values.RtdSourceModeSetting),
        true, true, InheritFrom.None, null, -1, null, false, null, null, 0, Unit.Empty, 0, 0, null)]
    [DeviceCompatibility(DeviceType.HTC | DeviceType.HTC3)]
    RtdSource = 950,

    /// <summary>
    /// The pattern allows one to eight hexadecimal digits anchored at both ends. "1A2B3C4D" fits,
    /// while "", "123456789" (nine digits) and "0x1A" (the x) do not.
    /// </summary>
    [EmbryxSettingMetadata(
        "settings", "rtd.remoteAddress", null, StringCasing.AllLower, "RTD Remote Address", 2, null,
        SettingCategory.RtdConfiguration, SettingPermission.ReadWrite, SettingLevel.Advanced, typeof(string),
        true, true, InheritFrom.None, null, -1, null, false, "^[0-9A-Fa-f]{1,8}$", null, 0, Unit.Empty, 0, 0, null)]
    [DeviceCompatibility(DeviceType.HTC | DeviceType.HTC3)]
    RtdRemoteAddress = 951,

    /// <summary>
    /// Typed byte, so values run 0 to 255. Its pattern is the single class 0 to 4, written without
    /// the ^ and $ anchors that RtdRemoteAddress's pattern has.
    /// </summary>
    [EmbryxSettingMetadata(
        "settings", "rtd.remoteIndex", null, StringCasing.AllLower, "RTD Remote Index", 3, null,
        SettingCategory.RtdConfiguration, SettingPermission.ReadWrite, SettingLevel.Advanced, typeof(byte),
        true, true, InheritFrom.None, null, -1, null, false, "[0-4]", null, 0, Unit.Empty, 0, 0, null)]
    [DeviceCompatibility(DeviceType.HTC | DeviceType.HTC3)]
    RtdRemoteIndex = 952,

    /// <summary>
    /// Typed Values.RtdSensorModeSetting and tagged HTC | HTC3 like the other RTD members.
    /// </summary>
    [EmbryxSettingMetadata(
        "settings", "rtd.sensorMode", null, StringCasing.AllLower, "RTD Sensor Mode", 4, null,
        SettingCategory.RtdConfiguration, SettingPermission.ReadWrite, SettingLevel.Advanced, typeof(Values.RtdSensorModeSetting),
        true, true, InheritFrom.None, null, -1, null, false, null, null, 0, Unit.Empty, 0, 0, null)]
    [DeviceCompatibility(DeviceType.HTC | DeviceType.HTC3)]
    RtdSensorMode = 953,

    /// <summary>
    /// The only member whose device list includes DTM, alongside HTC and HTC3.
    /// </summary>
    [EmbryxSettingMetadata(
        "settings", "rtd.sensorType", null, StringCasing.AllLower, "RTD Sensor Type", 5, null,
        SettingCategory.RtdConfiguration, SettingPermission.ReadWrite, SettingLevel.Advanced, typeof(Values.RtdSensorTypeSetting),
        true, true, InheritFrom.None, null, -1, null, false, null, null, 0, Unit.Empty, 0, 0, null)]
    [DeviceCompatibility(
        DeviceType.HTC | DeviceType.HTC3 |
        DeviceType.DTM)]
    RtdSensorType = 954,

    /// <summary>
    /// Numbered 1000, a decimal with Unit.Empty even though the display text names a current
    /// rating.
    /// </summary>
    [EmbryxSettingMetadata(
        "settings", "cb.rating", null, StringCasing.AllLower, "CB Current Rating", 0, null,
        SettingCategory.Other, SettingPermission.ReadWrite, SettingLevel.Advanced, typeof(decimal),
        true, true, InheritFrom.None, null, -1, null, false, null, null, 0, Unit.Empty, 0, 0, null)]
    [DeviceCompatibility(DeviceType.HTC | DeviceType.HTC3)]
    CbRating = 1000,

    /// <summary>
    /// Same shape as CbRating at 1001. Both are tagged HTC | HTC3.
    /// </summary>
    [EmbryxSettingMetadata(
        "settings", "ssr.rating", null, StringCasing.AllLower, "SSR Rating", 1, null,
        SettingCategory.Other, SettingPermission.ReadWrite, SettingLevel.Advanced, typeof(decimal),
        true, true, InheritFrom.None, null, -1, null, false, null, null, 0, Unit.Empty, 0, 0, null)]
    [DeviceCompatibility(DeviceType.HTC | DeviceType.HTC3)]
    SsrRating = 1001,

    /// <summary>
    /// A read-only byte with null group and key. Its ModbusAddressValueRanges attribute bounds it
    /// within the 0–255 span that byte allows.
    /// </summary>
    [EmbryxSettingMetadata(
        null, null, null, StringCasing.AllLower, "Modbus Address", 1, null,
        SettingCategory.ModbusConfiguration, SettingPermission.CanRead, SettingLevel.Advanced, typeof(byte),
        false, true, InheritFrom.None, null, -1, null, false, null, null, 0, Unit.Empty, 0, 0, null)]
    [DeviceCompatibility(
        DeviceType.NV910 | DeviceType.NV920)]
    [Attributes.ValueRanges(ValueRangeDictionaries.ModbusAddressValueRanges)]
    ModbusAddress = 1100,

    /// <summary>
    /// The only member with 1 and -1 in the two integer slots before the final null; every other
    /// member has 0 and 0 there.
    /// </summary>
    [EmbryxSettingMetadata(
        null, null, null, StringCasing.AllLower, "Modbus Sub-address", 2, null,
        SettingCategory.ModbusConfiguration, SettingPermission.CanRead, SettingLevel.Advanced, typeof(byte),
        false, true, InheritFrom.None, null, -1, null, false, null, null, 0, Unit.Empty, 1, -1, null)]
    [DeviceCompatibility(
        DeviceType.NV910 | DeviceType.NV920)]
    [Attributes.ValueRanges(ValueRangeDictionaries.ModbusSubaddressValueRanges)]
    ModbusSubaddress = 1101,

    /// <summary>
    /// A read-only byte, tagged NV910 | NV920 like the Modbus pair before it.
    /// </summary>
    [EmbryxSettingMetadata(
        null, null, null, StringCasing.AllLower, "Circuit Number", 1, null,
        SettingCategory.Configuration, SettingPermission.CanRead, SettingLevel.Advanced, typeof(byte),
        false, true, InheritFrom.None, null, -1, null, false, null, null, 0, Unit.Empty, 0, 0, null)]
    [DeviceCompatibility(DeviceType.NV910 | DeviceType.NV920)]
    CircuitNumber = 1102,

    /// <summary>
    /// One of two members that fill the object slot after the pattern slot, here with
    /// Values.LockoutTagOutValue.Off. Its device value ORs AllControllers with Circuit, so it
    /// covers every flag in AllControllers plus Circuit.
    /// </summary>
    [EmbryxSettingMetadata(
        null, null, null, StringCasing.AllLower, "Lockout Tag Out", 5, null,
        SettingCategory.Overview, SettingPermission.ReadWrite, SettingLevel.Advanced, typeof(Values.LockoutTagOutValue),
        false, true, InheritFrom.None, null, -1, null, false, null, Values.LockoutTagOutValue.Off, 0, Unit.Empty, 0, 0, null)]
    [DeviceCompatibility(DeviceType.AllControllers | DeviceType.Circuit)]
    LockoutTagOut = 1103,

    /// <summary>
    /// Fills the same object slot with the literal 0, an int that matches its typeof(int) value
    /// type. It is tagged T2000.
    /// </summary>
    [EmbryxSettingMetadata(
        null, null, null, StringCasing.AllLower, "Attached Card Serial Number", 6, null,
        SettingCategory.Overview, SettingPermission.ReadWrite, SettingLevel.Advanced, typeof(int),
        false, true, InheritFrom.None, null, -1, null, false, null, 0, 0, Unit.Empty, 0, 0, null)]
    [DeviceCompatibility(DeviceType.T2000)]
    SerialNumber = 1104,

    #endregion Unsorted / Outdated

    #region Set points named by other controller models: 1200-1229

    /// <summary>
    /// Opens the 1200–1226 run. Every member in that run is a ReadWrite Advanced setting tagged
    /// DeviceType.None, with 1 in the integer slot after the display text.
    /// </summary>
    [EmbryxSettingMetadata(
        "settings", "temperature.setPoint", null, StringCasing.AllLower, "Temperature Set Point", 1, null,
        SettingCategory.Temperature, SettingPermission.ReadWrite, SettingLevel.Advanced, typeof(decimal),
        true, true, InheritFrom.None, null, -1, null, false, null, null, 1, Unit.Celsius, 0, 0, null)]
    [DeviceCompatibility(DeviceType.None)]
    TemperatureSetPoint = 1200,

    /// <summary>
    /// A decimal in Celsius with 1 before the unit, like the rest of the temperature set points in
    /// this run.
    /// </summary>
    [EmbryxSettingMetadata(
        "settings", "temperature.overrideSetPoint", null, StringCasing.AllLower, "Override Temperature Set Point", 1, null,
        SettingCategory.Temperature, SettingPermission.ReadWrite, SettingLevel.Advanced, typeof(decimal),
        true, true, InheritFrom.None, null, -1, null, false, null, null, 1, Unit.Celsius, 0, 0, null)]
    [DeviceCompatibility(DeviceType.None)]
    TemperatureOverrideSetPoint = 1201,

    /// <summary>
    /// The key "temperature.alarm" is distinct from the "temperature.highAlarm" and
    /// "temperature.lowAlarm" keys used at 532 and 535.
    /// </summary>
    [EmbryxSettingMetadata(
        "settings", "temperature.alarm", null, StringCasing.AllLower, "Temperature Alarm", 1, null,
        SettingCategory.Temperature, SettingPermission.ReadWrite, SettingLevel.Advanced, typeof(decimal),
        true, true, InheritFrom.None, null, -1, null, false, null, null, 1, Unit.Celsius, 0, 0, null)]
    [DeviceCompatibility(DeviceType.None)]
    TemperatureAlarm = 1202,

    /// <summary>
    /// Numbered 1203. Its key "temperature.alarmMax" is distinct from TemperatureMaximum's
    /// "temperature.maximum".
    /// </summary>
    [EmbryxSettingMetadata(
        "settings", "temperature.alarmMax", null, StringCasing.AllLower, "Maximum Temperature Alarm", 1, null,
        SettingCategory.Temperature, SettingPermission.ReadWrite, SettingLevel.Advanced, typeof(decimal),
        true, true, InheritFrom.None, null, -1, null, false, null, null, 1, Unit.Celsius, 0, 0, null)]
    [DeviceCompatibility(DeviceType.None)]
    TemperatureAlarmMax = 1203,

    /// <summary>
    /// A low-trip counterpart to TemperatureHighTrip (531), but tagged DeviceType.None and at level
    /// Advanced.
    /// </summary>
    [EmbryxSettingMetadata(
        "settings", "temperature.lowTrip", null, StringCasing.AllLower, "Low Temperature Trip", 1, null,
        SettingCategory.Temperature, SettingPermission.ReadWrite, SettingLevel.Advanced, typeof(decimal),
        true, true, InheritFrom.None, null, -1, null, false, null, null, 1, Unit.Celsius, 0, 0, null)]
    [DeviceCompatibility(DeviceType.None)]
    TemperatureLowTrip = 1204,

    /// <summary>
    /// The key "temperature.limit2" is distinct from CircuitTemperatureLimit's "temperature.limit"
    /// at 1213.
    /// </summary>
    [EmbryxSettingMetadata(
        "settings", "temperature.limit2", null, StringCasing.AllLower, "Temperature Limit 2", 1, null,
        SettingCategory.Temperature, SettingPermission.ReadWrite, SettingLevel.Advanced, typeof(decimal),
        true, true, InheritFrom.None, null, -1, null, false, null, null, 1, Unit.Celsius, 0, 0, null)]
    [DeviceCompatibility(DeviceType.None)]
    TemperatureLimit2 = 1205,

    /// <summary>
    /// Another decimal in Celsius with the run's common shape.
    /// </summary>
    [EmbryxSettingMetadata(
        "settings", "temperature.limitHighAlarm", null, StringCasing.AllLower, "Temperature Limit High Alarm", 1, null,
        SettingCategory.Temperature, SettingPermission.ReadWrite, SettingLevel.Advanced, typeof(decimal),
        true, true, InheritFrom.None, null, -1, null, false, null, null, 1, Unit.Celsius, 0, 0, null)]
    [DeviceCompatibility(DeviceType.None)]
    TemperatureLimitHighAlarm = 1206,

    /// <summary>
    /// The same record shape as the other set points in this run, differing only in key, display
    /// text and number.
    /// </summary>
    [EmbryxSettingMetadata(
        "settings", "temperature.intoConstraintAlarm", null, StringCasing.AllLower, "Into Constraint Temperature Alarm", 1, null,
        SettingCategory.Temperature, SettingPermission.ReadWrite, SettingLevel.Advanced, typeof(decimal),
        true, true, InheritFrom.None, null, -1, null, false, null, null, 1, Unit.Celsius, 0, 0, null)]
    [DeviceCompatibility(DeviceType.None)]
    TemperatureIntoConstraintAlarm = 1207,

    /// <summary>
    /// Numbered 1208, still in Celsius with 1 before the unit.
    /// </summary>
    [EmbryxSettingMetadata(
        "settings", "temperature.lossOfControlAlarm", null, StringCasing.AllLower, "Loss Of Control Temperature Alarm", 1, null,
        SettingCategory.Temperature, SettingPermission.ReadWrite, SettingLevel.Advanced, typeof(decimal),
        true, true, InheritFrom.None, null, -1, null, false, null, null, 1, Unit.Celsius, 0, 0, null)]
    [DeviceCompatibility(DeviceType.None)]
    TemperatureLossOfControlAlarm = 1208,

    /// <summary>
    /// The key "temperature.setPointLowerLimitAlarm" keeps its capitals while the casing slot holds
    /// AllLower, as for every key here.
    /// </summary>
    [EmbryxSettingMetadata(
        "settings", "temperature.setPointLowerLimitAlarm", null, StringCasing.AllLower, "Set Point Lower Limit Alarm", 1, null,
        SettingCategory.Temperature, SettingPermission.ReadWrite, SettingLevel.Advanced, typeof(decimal),
        true, true, InheritFrom.None, null, -1, null, false, null, null, 1, Unit.Celsius, 0, 0, null)]
    [DeviceCompatibility(DeviceType.None)]
    TemperatureSetPointLowerLimitAlarm = 1209,

    /// <summary>
    /// The key "highLimit" has no dotted prefix. This member and HighSensorBlockDetectLimit are the
    /// only "settings" keys of that kind in the Celsius run.
    /// </summary>
    [EmbryxSettingMetadata(
        "settings", "highLimit", null, StringCasing.AllLower, "High Limit", 1, null,
        SettingCategory.Temperature, SettingPermission.ReadWrite, SettingLevel.Advanced, typeof(decimal),
        true, true, InheritFrom.None, null, -1, null, false, null, null, 1, Unit.Celsius, 0, 0, null)]
    [DeviceCompatibility(DeviceType.None)]
    HighLimitSetting = 1210,

    /// <summary>
    /// Like HighLimitSetting, its key carries no dotted prefix under the "settings" group.
    /// </summary>
    [EmbryxSettingMetadata(
        "settings", "highSensorBlockDetectLimit", null, StringCasing.AllLower, "High Sensor Block Detect Limit", 1, null,
        SettingCategory.Temperature, SettingPermission.ReadWrite, SettingLevel.Advanced, typeof(decimal),
        true, true, InheritFrom.None, null, -1, null, false, null, null, 1, Unit.Celsius, 0, 0, null)]
    [DeviceCompatibility(DeviceType.None)]
    HighSensorBlockDetectLimit = 1211,

    /// <summary>
    /// The key "temperature.deadband" is distinct from SetPointDeadBandTemperature's
    /// "temperature.setPointDeadBand" at 1218.
    /// </summary>
    [EmbryxSettingMetadata(
        "settings", "temperature.deadband", null, StringCasing.AllLower, "Temperature Deadband", 1, null,
        SettingCategory.Temperature, SettingPermission.ReadWrite, SettingLevel.Advanced, typeof(decimal),
        true, true, InheritFrom.None, null, -1, null, false, null, null, 1, Unit.Celsius, 0, 0, null)]
    [DeviceCompatibility(DeviceType.None)]
    CircuitTemperatureDeadband = 1212,

    /// <summary>
    /// The key "temperature.limit" is a prefix of TemperatureLimit2's "temperature.limit2", so a
    /// prefix match on the key cannot tell them apart.
    /// </summary>
    [EmbryxSettingMetadata(
        "settings", "temperature.limit", null, StringCasing.AllLower, "Temperature Limit", 1, null,
        SettingCategory.Temperature, SettingPermission.ReadWrite, SettingLevel.Advanced, typeof(decimal),
        true, true, InheritFrom.None, null, -1, null, false, null, null, 1, Unit.Celsius, 0, 0, null)]
    [DeviceCompatibility(DeviceType.None)]
    CircuitTemperatureLimit = 1213,

    /// <summary>
    /// A Celsius decimal numbered 1214. It has no counterpart elsewhere in the file.
    /// </summary>
    [EmbryxSettingMetadata(
        "settings", "temperature.minimum", null, StringCasing.AllLower, "Minimum Temperature", 1, null,
        SettingCategory.Temperature, SettingPermission.ReadWrite, SettingLevel.Advanced, typeof(decimal),
        true, true, InheritFrom.None, null, -1, null, false, null, null, 1, Unit.Celsius, 0, 0, null)]
    [DeviceCompatibility(DeviceType.None)]
    CircuitTemperatureMinimum = 1214,

    /// <summary>
    /// Its key is under "control" but its category is Temperature and its unit Celsius.
    /// </summary>
    [EmbryxSettingMetadata(
        "settings", "control.temperatureOperating", null, StringCasing.AllLower, "Operating Temperature", 1, null,
        SettingCategory.Temperature, SettingPermission.ReadWrite, SettingLevel.Advanced, typeof(decimal),
        true, true, InheritFrom.None, null, -1, null, false, null, null, 1, Unit.Celsius, 0, 0, null)]
    [DeviceCompatibility(DeviceType.None)]
    ControlTemperatureOperating = 1215,

    /// <summary>
    /// The member name includes Sensor1 but the key "temperature.maintenanceBand.high" does not, so
    /// the key alone carries no sensor index.
    /// </summary>
    [EmbryxSettingMetadata(
        "settings", "temperature.maintenanceBand.high", null, StringCasing.AllLower, "Maintenance Band High Temperature", 1, null,
        SettingCategory.Temperature, SettingPermission.ReadWrite, SettingLevel.Advanced, typeof(decimal),
        true, true, InheritFrom.None, null, -1, null, false, null, null, 1, Unit.Celsius, 0, 0, null)]
    [DeviceCompatibility(DeviceType.None)]
    CircuitSensor1TemperatureMaintenanceBandHighTemperature = 1216,

    /// <summary>
    /// Paired with the high member at 1216 and with the same record shape.
    /// </summary>
    [EmbryxSettingMetadata(
        "settings", "temperature.maintenanceBand.low", null, StringCasing.AllLower, "Maintenance Band Low Temperature", 1, null,
        SettingCategory.Temperature, SettingPermission.ReadWrite, SettingLevel.Advanced, typeof(decimal),
        true, true, InheritFrom.None, null, -1, null, false, null, null, 1, Unit.Celsius, 0, 0, null)]
    [DeviceCompatibility(DeviceType.None)]
    CircuitSensor1TemperatureMaintenanceBandLowTemperature = 1217,

    /// <summary>
    /// Numbered 1218, a Celsius decimal distinct from CircuitTemperatureDeadband.
    /// </summary>
    [EmbryxSettingMetadata(
        "settings", "temperature.setPointDeadBand", null, StringCasing.AllLower, "Set Point Dead Band", 1, null,
        SettingCategory.Temperature, SettingPermission.ReadWrite, SettingLevel.Advanced, typeof(decimal),
        true, true, InheritFrom.None, null, -1, null, false, null, null, 1, Unit.Celsius, 0, 0, null)]
    [DeviceCompatibility(DeviceType.None)]
    SetPointDeadBandTemperature = 1218,

    /// <summary>
    /// A Celsius decimal with the run's common shape, numbered 1219.
    /// </summary>
    [EmbryxSettingMetadata(
        "settings", "temperature.threshold", null, StringCasing.AllLower, "Temperature Threshold", 1, null,
        SettingCategory.Temperature, SettingPermission.ReadWrite, SettingLevel.Advanced, typeof(decimal),
        true, true, InheritFrom.None, null, -1, null, false, null, null, 1, Unit.Celsius, 0, 0, null)]
    [DeviceCompatibility(DeviceType.None)]
    TemperatureThreshold = 1219,

    /// <summary>
    /// The last Celsius member of the run. From 1221 on, the units switch to Amps and then
    /// Milliamps.
    /// </summary>
    [EmbryxSettingMetadata(
        "settings", "temperature.ambientSetpoint", null, StringCasing.AllLower, "Ambient Temperature Setpoint", 1, null,
        SettingCategory.Temperature, SettingPermission.ReadWrite, SettingLevel.Advanced, typeof(decimal),
        true, true, InheritFrom.None, null, -1, null, false, null, null, 1, Unit.Celsius, 0, 0, null)]
    [DeviceCompatibility(DeviceType.None)]
    AmbientTemperatureSetpoint = 1220,

    /// <summary>
    /// A decimal in Amps with 1 before the unit, in category Current.
    /// </summary>
    [EmbryxSettingMetadata(
        "settings", "current.setPoint", null, StringCasing.AllLower, "Current Set Point", 1, null,
        SettingCategory.Current, SettingPermission.ReadWrite, SettingLevel.Advanced, typeof(decimal),
        true, true, InheritFrom.None, null, -1, null, false, null, null, 1, Unit.Amps, 0, 0, null)]
    [DeviceCompatibility(DeviceType.None)]
    CurrentSetPoint = 1221,

    /// <summary>
    /// Same shape as CurrentSetPoint. Its key is "current.highWarning", distinct from
    /// "current.highAlarm" at 512.
    /// </summary>
    [EmbryxSettingMetadata(
        "settings", "current.highWarning", null, StringCasing.AllLower, "High Current Warning", 1, null,
        SettingCategory.Current, SettingPermission.ReadWrite, SettingLevel.Advanced, typeof(decimal),
        true, true, InheritFrom.None, null, -1, null, false, null, null, 1, Unit.Amps, 0, 0, null)]
    [DeviceCompatibility(DeviceType.None)]
    CurrentHighWarning = 1222,

    /// <summary>
    /// Enum.ToString gives the name exactly as written, "Cct_BreakerOvercurrentMaxLimit", so
    /// anything matching names as text must use that spelling.
    /// </summary>
    [EmbryxSettingMetadata(
        "settings", "current.breakerOvercurrentMaxLimit", null, StringCasing.AllLower, "Breaker Overcurrent Maximum Limit", 1, null,
        SettingCategory.Current, SettingPermission.ReadWrite, SettingLevel.Advanced, typeof(decimal),
        true, true, InheritFrom.None, null, -1, null, false, null, null, 1, Unit.Amps, 0, 0, null)]
    [DeviceCompatibility(DeviceType.None)]
    Cct_BreakerOvercurrentMaxLimit = 1223,

    /// <summary>
    /// Carries the same Cct_ prefix as 1223 in its member name. Its key "current.minLimit" has no
    /// such prefix.
    /// </summary>
    [EmbryxSettingMetadata(
        "settings", "current.minLimit", null, StringCasing.AllLower, "Minimum Current Limit", 1, null,
        SettingCategory.Current, SettingPermission.ReadWrite, SettingLevel.Advanced, typeof(decimal),
        true, true, InheritFrom.None, null, -1, null, false, null, null, 1, Unit.Amps, 0, 0, null)]
    [DeviceCompatibility(DeviceType.None)]
    Cct_CurrentMinLimit = 1224,

    /// <summary>
    /// ToString returns "GFH_LOW_TRIP" in capitals, unlike its lower-cased key. The value is in
    /// Milliamps with 0 before the unit.
    /// </summary>
    [EmbryxSettingMetadata(
        "settings", "groundCurrent.lowTrip", null, StringCasing.AllLower, "Low Ground Current Trip", 1, null,
        SettingCategory.GroundCurrent, SettingPermission.ReadWrite, SettingLevel.Advanced, typeof(decimal),
        true, true, InheritFrom.None, null, -1, null, false, null, null, 0, Unit.Milliamps, 0, 0, null)]
    [DeviceCompatibility(DeviceType.None)]
    GFH_LOW_TRIP = 1225,

    /// <summary>
    /// Numbered 1226, the last of the set-point run, in GroundCurrent with Unit.Milliamps.
    /// </summary>
    [EmbryxSettingMetadata(
        "settings", "groundFault.currentThreshold", null, StringCasing.AllLower, "Ground Fault Current Threshold", 1, null,
        SettingCategory.GroundCurrent, SettingPermission.ReadWrite, SettingLevel.Advanced, typeof(decimal),
        true, true, InheritFrom.None, null, -1, null, false, null, null, 0, Unit.Milliamps, 0, 0, null)]
    [DeviceCompatibility(DeviceType.None)]
    GroundFaultCurrentThreshold = 1226,

    #endregion Set points named by other controller models: 1200-1229

    #region TC1818 maximum current trips: 1230-1239

    /// <summary>
    /// In 1230 to 1235, the even numbers (1230, 1232, 1234) are tagged TC1818_All and the odd
    /// 90-minute ones are tagged DeviceType.None.
    /// </summary>
    [EmbryxSettingMetadata(
        "settings", "current.maximumTrip", null, StringCasing.AllLower, "Maximum Current Trip", 1, null,
        SettingCategory.Current, SettingPermission.ReadWrite, SettingLevel.Advanced, typeof(decimal),
        true, true, InheritFrom.None, null, -1, null, false, null, null, 1, Unit.Amps, 0, 0, null)]
    [DeviceCompatibility(DeviceType.TC1818_All)]
    CurrentMaximumTrip = 1230,

    /// <summary>
    /// The 90-minute companion of CurrentMaximumTrip. It has the same decimal Amps shape but no
    /// devices.
    /// </summary>
    [EmbryxSettingMetadata(
        "settings", "current.maximumTrip90Minute", null, StringCasing.AllLower, "Maximum Current Trip (90 Minute)", 1, null,
        SettingCategory.Current, SettingPermission.ReadWrite, SettingLevel.Advanced, typeof(decimal),
        true, true, InheritFrom.None, null, -1, null, false, null, null, 1, Unit.Amps, 0, 0, null)]
    [DeviceCompatibility(DeviceType.None)]
    CurrentMaximumTrip90Minute = 1231,

    /// <summary>
    /// Tagged TC1818_All. Its key "current.maximumTrip1" is a prefix of
    /// "current.maximumTrip190Minute" at 1233.
    /// </summary>
    [EmbryxSettingMetadata(
        "settings", "current.maximumTrip1", null, StringCasing.AllLower, "Maximum Current Trip 1", 1, null,
        SettingCategory.Current, SettingPermission.ReadWrite, SettingLevel.Advanced, typeof(decimal),
        true, true, InheritFrom.None, null, -1, null, false, null, null, 1, Unit.Amps, 0, 0, null)]
    [DeviceCompatibility(DeviceType.TC1818_All)]
    CurrentMaximumTrip1 = 1232,

    /// <summary>
    /// The key joins the trip index 1 and "90Minute" with no separator, giving
    /// "maximumTrip190Minute".
    /// </summary>
    [EmbryxSettingMetadata(
        "settings", "current.maximumTrip190Minute", null, StringCasing.AllLower, "Maximum Current Trip 1 (90 Minute)", 1, null,
        SettingCategory.Current, SettingPermission.ReadWrite, SettingLevel.Advanced, typeof(decimal),
        true, true, InheritFrom.None, null, -1, null, false, null, null, 1, Unit.Amps, 0, 0, null)]
    [DeviceCompatibility(DeviceType.None)]
    CurrentMaximumTrip190Minute = 1233,

    /// <summary>
    /// Tagged TC1818_All like 1230 and 1232.
    /// </summary>
    [EmbryxSettingMetadata(
        "settings", "current.maximumTrip2", null, StringCasing.AllLower, "Maximum Current Trip 2", 1, null,
        SettingCategory.Current, SettingPermission.ReadWrite, SettingLevel.Advanced, typeof(decimal),
        true, true, InheritFrom.None, null, -1, null, false, null, null, 1, Unit.Amps, 0, 0, null)]
    [DeviceCompatibility(DeviceType.TC1818_All)]
    CurrentMaximumTrip2 = 1234,

    /// <summary>
    /// The last of the 90-minute companions, numbered 1235. The run leaves 1236 to 1239 unused.
    /// </summary>
    [EmbryxSettingMetadata(
        "settings", "current.maximumTrip290Minute", null, StringCasing.AllLower, "Maximum Current Trip 2 (90 Minute)", 1, null,
        SettingCategory.Current, SettingPermission.ReadWrite, SettingLevel.Advanced, typeof(decimal),
        true, true, InheritFrom.None, null, -1, null, false, null, null, 1, Unit.Amps, 0, 0, null)]
    [DeviceCompatibility(DeviceType.None)]
    CurrentMaximumTrip290Minute = 1235,

    #endregion TC1818 maximum current trips: 1230-1239

    #region Trip management: 1240-1249

    /// <summary>
    /// A bool in category Control with DeviceType.None, opening 1240 to 1243.
    /// </summary>
    [EmbryxSettingMetadata(
        "settings", "lowAlarm.tripManagement", null, StringCasing.AllLower, "Trip On Low Alarm", 1, null,
        SettingCategory.Control, SettingPermission.ReadWrite, SettingLevel.Advanced, typeof(bool),
        true, true, InheritFrom.None, null, -1, null, false, null, null, 0, Unit.Empty, 0, 0, null)]
    [DeviceCompatibility(DeviceType.None)]
    LowAlarmTripManagement = 1240,

    /// <summary>
    /// A bool in category Temperature. Its "timely" key differs from
    /// "temperature.alarms.tripManagement" at 549.
    /// </summary>
    [EmbryxSettingMetadata(
        "settings", "temperature.timelyTripManagement", null, StringCasing.AllLower, "Timely Trip On High Temperature", 1, null,
        SettingCategory.Temperature, SettingPermission.ReadWrite, SettingLevel.Advanced, typeof(bool),
        true, true, InheritFrom.None, null, -1, null, false, null, null, 0, Unit.Empty, 0, 0, null)]
    [DeviceCompatibility(DeviceType.None)]
    TemperatureTimelyTripManagement = 1241,

    /// <summary>
    /// A bool in category Control, numbered 1242.
    /// </summary>
    [EmbryxSettingMetadata(
        "settings", "fault.timelyTripManagement", null, StringCasing.AllLower, "Timely Trip On Fault", 1, null,
        SettingCategory.Control, SettingPermission.ReadWrite, SettingLevel.Advanced, typeof(bool),
        true, true, InheritFrom.None, null, -1, null, false, null, null, 0, Unit.Empty, 0, 0, null)]
    [DeviceCompatibility(DeviceType.None)]
    FaultTimelyTripManagement = 1242,

    /// <summary>
    /// A bool in category Current. Its key begins "moreThanCurrent" rather than "current".
    /// </summary>
    [EmbryxSettingMetadata(
        "settings", "moreThanCurrent.timelyTripManagement", null, StringCasing.AllLower, "Timely Trip On High Current", 1, null,
        SettingCategory.Current, SettingPermission.ReadWrite, SettingLevel.Advanced, typeof(bool),
        true, true, InheritFrom.None, null, -1, null, false, null, null, 0, Unit.Empty, 0, 0, null)]
    [DeviceCompatibility(DeviceType.None)]
    MoreThanCurrentTimelyTripManagement = 1243,

    #endregion Trip management: 1240-1249

    #region Other settings: 1250-1259

    /// <summary>
    /// A byte with null group and key, first boolean false, category Configuration and
    /// DeviceType.None.
    /// </summary>
    [EmbryxSettingMetadata(
        null, null, null, StringCasing.AllLower, "Current Channel", 1, null,
        SettingCategory.Configuration, SettingPermission.ReadWrite, SettingLevel.Advanced, typeof(byte),
        false, true, InheritFrom.None, null, -1, null, false, null, null, 0, Unit.Empty, 0, 0, null)]
    [DeviceCompatibility(DeviceType.None)]
    CurrentChannel = 1250,

    /// <summary>
    /// The only member in Unit.Percent. It is an int tagged T2000 alone.
    /// </summary>
    [EmbryxSettingMetadata(
        "settings", "relay.fusePctLimit", null, StringCasing.AllLower, "Relay Fuse Percent Limit", 1, null,
        SettingCategory.Control, SettingPermission.ReadWrite, SettingLevel.Advanced, typeof(int),
        true, true, InheritFrom.None, null, -1, null, false, null, null, 0, Unit.Percent, 0, 0, null)]
    [DeviceCompatibility(DeviceType.T2000)]
    RelayFusePctLimit = 1251,

    /// <summary>
    /// The only member tagged InstrumentationController. The decimal value is in Volts with 1
    /// before the unit.
    /// </summary>
    [EmbryxSettingMetadata(
        "settings", "voltage.direct", null, StringCasing.AllLower, "Direct Voltage", 1, null,
        SettingCategory.Voltage, SettingPermission.ReadWrite, SettingLevel.Advanced, typeof(decimal),
        true, true, InheritFrom.None, null, -1, null, false, null, null, 1, Unit.Volts, 0, 0, null)]
    [DeviceCompatibility(DeviceType.InstrumentationController)]
    DirectVoltage = 1252,

    /// <summary>
    /// A bool in category Other with DeviceType.None. The member name adds "Setting" to the key
    /// "squelch".
    /// </summary>
    [EmbryxSettingMetadata(
        "settings", "squelch", null, StringCasing.AllLower, "Squelch", 1, null,
        SettingCategory.Other, SettingPermission.ReadWrite, SettingLevel.Advanced, typeof(bool),
        true, true, InheritFrom.None, null, -1, null, false, null, null, 0, Unit.Empty, 0, 0, null)]
    [DeviceCompatibility(DeviceType.None)]
    SquelchSetting = 1253,

    /// <summary>
    /// A bool in category Current, keyed "ct1" in lower case while the member name is CT1.
    /// </summary>
    [EmbryxSettingMetadata(
        "settings", "ct1", null, StringCasing.AllLower, "CT1", 1, null,
        SettingCategory.Current, SettingPermission.ReadWrite, SettingLevel.Advanced, typeof(bool),
        true, true, InheritFrom.None, null, -1, null, false, null, null, 0, Unit.Empty, 0, 0, null)]
    [DeviceCompatibility(DeviceType.None)]
    CT1 = 1254,

    /// <summary>
    /// Stands for a setting type name that names no member: no key, no device, not shown.
    /// </summary>
    [EmbryxSettingMetadata(
        null, null, null, StringCasing.AllLower, "Unknown", 1, null,
        SettingCategory.Other, SettingPermission.CanRead, SettingLevel.Advanced, typeof(string),
        false, false, InheritFrom.None, null, -1, null, false, null, null, 0, Unit.Empty, 0, 0, null)]
    [DeviceCompatibility(DeviceType.None)]
    Unknown = 0,

    #endregion Other settings: 1250-1259

    #endregion Numbers: Attached Controller
}
