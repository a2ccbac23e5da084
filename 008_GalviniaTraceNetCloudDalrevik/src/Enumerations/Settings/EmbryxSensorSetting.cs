using System;
using System.ComponentModel;
using Galvinia.TraceNetCloud.Dalrevik.Attributes;

namespace Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;

/// <summary>
/// Sensor settings are backed by byte, so member numbers must stay within 0 to 255. Unlike the
/// panel settings, no member carries a DeviceCompatibility attribute. Each member's key is placed
/// by its parent key: "config", "sensor", "info" or "calibration", with History having none. Every
/// member uses display position 1, so the display position never orders sensor settings among
/// themselves. History has no friendly name; Id, Status, Name, Description and Type also pass null
/// for it. Id, ParentId, Type and History are read-only, while Status and ConfigType are
/// read-write. ConfigType is declared as bool, although its friendly name is "RTD Configuration".
/// </summary>
public enum EmbryxSensorSetting : byte
{
    #region Configuration Properties/Settings

    #region Not Documented/Used

    /// <summary>
    /// History in Genesis Sensor
    /// </summary>
    [EmbryxSettingMetadata(
        parentKeyName: null,
        delegateKeyName: "history",
        casing: StringCasing.AllLower,
        friendlyName: null,
        displayPosition: 1,
        unit: null,
        category: SettingCategory.Other,
        permission: SettingPermission.CanRead)]
    History = 0,
    #endregion

    /// <summary>
    /// Genesis Sensor Identifier
    /// </summary>
    [EmbryxSettingMetadata(
        "config",
        "id",
        null,
        StringCasing.AllLower,
        null,
        1, null,
        SettingCategory.Configuration,
        SettingPermission.CanRead)]
    Id = 1,

    /// <summary>
    /// Genesis Sensor Hardware Status
    /// </summary>
    [EmbryxSettingMetadata(
        "config",
        "status",
        null,
        StringCasing.AllLower,
        null,
        1, null,
        SettingCategory.Configuration,
        SettingPermission.ReadWrite)]
    Status = 2,

    /// <summary>
    /// Genesis Sensor Parent Primary Key
    /// </summary>
    [EmbryxSettingMetadata(
        "config",
        "parentID",
        null,
        StringCasing.AllLower,
        "Parent ID",
        1, null,
        SettingCategory.Configuration,
        SettingPermission.CanRead)]
    ParentId = 3,

    /// <summary>
    /// Sensor RTD Configuration
    /// </summary>
    [EmbryxSettingMetadata(
        "sensor",
        "config.type",
        null,
        StringCasing.AllLower,
        "RTD Configuration",
        1, null,
        SettingCategory.Configuration,
        SettingPermission.ReadWrite,
        valueType: typeof(bool))]
    ConfigType = 4,
    #endregion  // Configuration Properties/Settings

    #region Other Properties/Settings
    /// <summary>
    /// Genesis Sensor Name
    /// </summary>
    [EmbryxSettingMetadata(
        "info",
        "name",
        null,
        StringCasing.AllLower,
        null,
        1, null,
        SettingCategory.Other)]
    Name = 5,

    /// <summary>
    /// Genesis Sensor Description
    /// </summary>
    [EmbryxSettingMetadata(
        "info",
        "description",
        null,
        StringCasing.AllLower,
        null,
        1, null,
        SettingCategory.Other)]
    Description = 6,

    /// <summary>
    /// Genesis Sensor Type
    /// </summary>
    [EmbryxSettingMetadata(
        "info",
        "type",
        null,
        StringCasing.AllLower,
        null,
        1, null,
        SettingCategory.Other,
        SettingPermission.CanRead)]
    Type = 7,

    /// <summary>
    /// Genesis Location Name
    /// </summary>
    [EmbryxSettingMetadata(
        "info",
        "location.name",
        null,
        StringCasing.AllLower,
        "Location Name",
        1, null,
        SettingCategory.Other)]
    LocationName = 8,

    /// <summary>
    /// Genesis Location Coordinate
    /// </summary>
    [EmbryxSettingMetadata(
        "info",
        "location.coordinates",
        null,
        StringCasing.AllLower,
        "Coordinates",
        1, null,
        SettingCategory.Other)]
    LocationCoordinates = 9,
    #endregion

    #region Calibration Properties/Settings

    /// <summary>
    /// Gain
    /// </summary>
    [EmbryxSettingMetadata(
        "calibration",
        "gain",
        null,
        StringCasing.AllLower,
        "Gain",
       1, null,
        SettingCategory.Calibration)]
    Gain = 10,

    /// <summary>
    /// Offset
    /// </summary>
    [EmbryxSettingMetadata(
        "calibration",
        "offset",
        null,
        StringCasing.AllLower,
        "Offset",
        1, null,
        SettingCategory.Calibration)]
    Offset = 11,
    #endregion  // Calibration Properties/Settings
}

/// <summary>
/// Enum of the categorization option for controls used to display observables and settings.
/// </summary>
public enum SettingCategory : byte
{
    /// <summary>
    /// no specified category.
    /// </summary>
    [Description("Other")]
    Other = 0,

    /// <summary>
    /// Signifies that the setting belongs under site settings.
    /// </summary>
    [Description("Site Settings")]
    SiteSettings = 1,

    /// <summary>
    /// Signifies that the setting belongs under current.
    /// </summary>
    [Description("Current")]
    Current = 2,

    /// <summary>
    /// Signifies that the setting belongs under groundCurrent.
    /// </summary>
    [Description("Ground Current")]
    GroundCurrent = 3,

    /// <summary>
    /// Signifies that the setting belongs under temperature.
    /// </summary>
    [Description("Temperature")]
    Temperature = 4,

    /// <summary>
    /// Signifies that the setting belongs under voltage.
    /// </summary>
    [Description("Voltage")]
    Voltage = 5,

    /// <summary>
    /// Signifies that the setting belongs under resistance.
    /// </summary>
    [Description("Resistance")]
    Resistance = 6,

    /// <summary>
    /// Signifies that the setting belongs under Overview.
    /// </summary>
    [Description("Overview")]
    Overview = 7,

    /// <summary>
    /// Signifies that the setting belongs under Genesis Server.
    /// </summary>
    [Description("Genesis Server")]
    GenesisServer = 8,

    /// <summary>
    /// Signifies that the setting belongs under Genesis Gateway.
    /// </summary>
    [Description("Genesis Gateway")]
    GenesisGateway = 9,

    /// <summary>
    /// Signifies that the setting belongs under Genesis Network.
    /// </summary>
    [Description("Genesis Network")]
    GenesisNetwork = 10,

    /// <summary>
    /// Signifies that the setting belongs under Backhaul Network.
    /// </summary>
    [Description("Backhaul Network")]
    BackhaulNetwork = 11,

    /// <summary>
    /// Signifies that the setting belongs under Control.
    /// </summary>
    [Description("Control")]
    Control = 12,

    /// <summary>
    /// Signifies that the setting belongs under Calibration.
    /// </summary>
    [Description("Calibration")]
    Calibration = 13,

    /// <summary>
    /// Signifies that the setting belongs under Testing.
    /// </summary>
    [Description("Testing")]
    Testing = 14,

    /// <summary>
    /// Signifies that the setting belongs under Firmware.
    /// </summary>
    [Description("Firmware")]
    Firmware = 15,

    /// <summary>
    /// Signifies that the setting belongs to Modbus configuration.
    /// </summary>
    [Description("Modbus Configuration")]
    ModbusConfiguration = 16,

    /// <summary>
    /// Signifies that the setting belongs to Canbus configuration.
    /// </summary>
    [Description("Canbus Configuration")]
    CanbusConfiguration = 17,

    /// <summary>
    /// Signifies that the setting belongs under RTD Configuration.
    /// </summary>
    [Description("RTD Configuration")]
    RtdConfiguration = 18,

    /// <summary>
    /// Signifies that the setting belongs to configuration.
    /// </summary>
    [Description("Configuration")]
    Configuration = 19,

    /// <summary>
    /// Signifies that the setting belongs to operating mode.
    /// </summary>
    [Description("Operating Mode")]
    OperatingMode = 20,

    /// <summary>
    /// Signifies that the setting belongs to network; the web UI puts settings without a category
    /// here.
    /// </summary>
    [Description("Network")]
    Network = 21,

    /// <summary>
    /// Signifies that the setting belongs to data measurement. The web UI looks the category up by
    /// DisplayName(), so the value metadata repeats the description.
    /// </summary>
    [Description("Data Measurement")]
    [EmbryxEnumValueMetadata("Data Measurement")]
    DataMeasurement = 22
}

/// <summary>
/// This enum represents the group that is the destination of an observed or settable property.
/// </summary>
public enum SettingLevel : byte
{
    /// <summary>
    /// Basic is 0, which makes it the default of an unset SettingLevel.
    /// </summary>
    Basic = 0,
    Advanced = 1,
}

/// <summary>
/// This enum indicates whether the user can READ or WRITE an element of a UI control.
/// </summary>
[Flags]
public enum SettingPermission : byte
{
    /// <summary>
    /// This is a flags enum, so test a permission with HasFlag or a bitwise AND. Comparing with ==
    /// against CanRead misses ReadWrite. For example ReadWrite is 1 | 2 = 3, and 3 &amp; CanRead
    /// equals CanRead. ReadOnly and WriteOnly are aliases of CanRead and CanWrite, so they equal
    /// those values and do not exclude the other bit. None, which is 0, grants neither right.
    /// </summary>
    None = 0,
    CanRead = 0b00000001,
    CanWrite = 0b00000010,
    ReadOnly = CanRead,
    WriteOnly = CanWrite,
    ReadWrite = CanRead | CanWrite
}
