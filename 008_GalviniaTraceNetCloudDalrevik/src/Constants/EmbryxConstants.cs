namespace Galvinia.TraceNetCloud.Dalrevik;

public static class EmbryxDefaultValues
{
    /// <summary>
    /// The date and time are joined by an underscore, not a space or "T".
    /// </summary>
    public const string TimeFormat = "yyyy-MM-dd_HH:mm:ss.fff";
    public const string None = "none";
}

public static class EmbryxInternalRoutingTokens
{
    public const string GenesisServer = "GenesisServer";
}

public static class EmbryxObjectGroup
{
    public const string devices = "devices";

    public const string circuits = "circuits";

    public const string sensors = "sensors";

    public const string system = "system";

    public const string update = "update";

    /// <summary>
    /// The settings subject, written in topics in the place after the external id.
    /// </summary>
    public const string settings = "settings";
}

public static class EmbryxProperties
{
    public const string UnspecifiedFault = "unspecifiedFault";

    public const string SoftwareFault = "softwareFault";

    public const string ProgrammingError = "programmingError";

    public const string Open = "open";

    /// <summary>
    /// Alarm property names are the same within each measurement, for example "low", "high" or
    /// "trip". The subject or group sets which measurement is meant, not the name.
    /// </summary>
    public const string LowTemperatureAlarm = "low";

    public const string HighTemperatureAlarm = "high";

    public const string HighTemperatureTrip = "trip";

    public const string LowCurrentAlarm = "low";

    public const string HighCurrentAlarm = "high";

    public const string HighCurrentTrip = "trip";

    public const string HighGroundCurrentAlarm = "high";

    public const string HighGroundCurrentTrip = "trip";

    public const string PowerOff = "off";

    public const string MaintainTemperature = "maintain";

    public const string StartUpDelay = "startUp";

    public const string MaxCurrentWithHeaterOff = "maximumAtPowerOff";

    public const string ControlBand = "controlBand";

    public const string Temperature = "temperature";

    public const string Current = "current";

    public const string GroundCurrent = "groundCurrent";

    public const string Power = "power";

    public const string Delay = "delay";

    public const string Control = "control";

    public const string Firmware = "firmware";

    public const string Version = "version";

    /// <summary>
    /// Unlike the other property names, this one is upper case.
    /// </summary>
    public const string ID = "ID";

    public const string Status = "status";

    public const string Type = "type";

    /// <summary>
    /// Dotted names refer to a property nested under another, for example "firmware.version".
    /// </summary>
    public const string AddDevices = "devices.add";

    /// <summary>
    /// Embryx Gateway firmware version
    /// </summary>
    public const string FirmwareVersion = "firmware.version";
}

public static class EmbryxSenders
{
    /// <summary>
    /// Bridge or Swordfish
    /// </summary>
    public const string Swordfish = "Swordfish";

    /// <summary>
    /// Cloud Services or Proxy
    /// </summary>
    public const string Cloud = "Cloud";
}

public static class EmbryxSubjectTypes
{
    /// <summary>
    /// Quick-to-change radiometrics for a device - such as status. What the device is doing.
    /// </summary>
    public const string Status = "status";

    /// <summary>
    /// Descriptive settings for a device that are read-only - such as model number. What the devices is.
    /// </summary>
    public const string Info = "info";

    /// <summary>
    /// MsgSetting settings that are usually written first and never changed - such as CT ratio. How the device was configured at the factory.
    /// </summary>
    public const string Config = "config";

    /// <summary>
    /// MsgSetting settings that may be changed after installation - such as Duty Cycle Temperatures. How the user can configure the device.
    /// </summary>
    public const string Settings = "settings";

    /// <summary>
    /// Network settings - such as DevAddr
    /// </summary>
    public const string System = "system";

    /// <summary>
    /// Subject type for alarm messages.
    /// </summary>
    public const string Alarms = "alarms";

    /// <summary>
    /// Pipeline Readings, or all the radiometric reading values. get/set RtdAlarmSettingReading, CurrentAlarmSetting, GroundCurrentAlarmSetting or PowerLevel of a device
    /// </summary>
    public const string Readings = "readings";

    /// <summary>
    /// Single Radiometric Reading - Readonly
    /// </summary>
    public const string Reading = "reading";

    /// <summary>
    /// Sensor - Readonly
    /// </summary>
    public const string Sensor = "sensor";

    /// <summary>
    /// Mass firmware update objectId for the RPI of a gateway
    /// </summary>
    public const string Update = "update";

    /// <summary>
    /// Instructions to simulate Hardware Fault, Ground Fault, Open Line and Breaker Trip
    /// </summary>
    public const string Tests = "tests";

    /// <summary>
    /// Health status information
    /// </summary>
    public const string HealthStat = "healtStat";
}
