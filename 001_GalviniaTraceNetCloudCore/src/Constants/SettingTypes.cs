/*
 * Names of device settings as string constants, so callers compare and look up setting names
 * without repeating literals; also holds the default text for an unassigned process tag or
 * location and a list grouping the temperature, current and ground-current alarm and trip settings
 * with the control values.
 */
namespace Galvinia.TraceNetCloud.Core.Constants;

public static class SettingTypes
{
  public const string TripOnHighTemperature = "TripOnHighTemperature";
  public const string TripOnHighCurrent = "TripOnHighCurrent";
  public const string TripOnHighGroundCurrent = "TripOnHighGroundCurrent";
  public const string StartUpDelay = "StartUpDelay";
  public const string MaxCurrentWithHeaterOff = "MaxCurrentWithHeaterOff";
  public const string ControlBand = "ControlBand";
  public const string MaintainTemperature = "MaintainTemperature";
  public const string MaxTemperature = "MaxTemperature";
  public const string LowTemperatureAlarm = "LowTemperatureAlarm";
  public const string HighTemperatureAlarm = "HighTemperatureAlarm";
  public const string HighTemperatureTrip = "HighTemperatureTrip";
  public const string LowCurrentAlarm = "LowCurrentAlarm";
  public const string HighCurrentAlarm = "HighCurrentAlarm";
  public const string HighCurrentTrip = "HighCurrentTrip";
  public const string HighGroundCurrentAlarm = "HighGroundCurrentAlarm";
  public const string HighGroundCurrentTrip = "HighGroundCurrentTrip";
  public const string LimiterSetpoint = "LimiterSetpoint";
  public const string FirmwareVersion = "FirmwareVersion";
  public const string FirmwareDate = "FirmwareDate";
  public const string Coordinates = "Coordinates";
  public const string SelfTestInterval = "SelfTestInterval";
  public const string HighCurrentAlarmDelay = "HighCurrentAlarmDelay";
  public const string TempDelayAlarm = "TempDelayAlarm";
  public const string PowerAtRTDFault = "PowerAtRTDFault";
  public const string PowerClamp = "PowerClamp";
  public const string NominalVoltage = "NominalVoltage";
  public const string ControlType = "ControlType";
  public const string RelayType = "RelayType";
  public const string GroundFaultSamplesBefore = "GroundFaultSamplesBefore";
  public const string TemperatureAlarmDelay = "TemperatureAlarmDelay";
  public const string MechanicalRelayDutyCycleTime = "MechanicalRelayDutyCycleTime";
  public const string ProcessTag = "ProcessTag";
  public const string Location = "Location";
  public const string Area = "Area";

  /// <summary>
  /// Both placeholders are the same text, so comparing either field against either constant gives
  /// the same result.
  /// </summary>
  public const string DefaultProcessTag = "Not Assigned";
  public const string DefaultLocation = "Not Assigned";

  /// <summary>
  /// Holds ten of the names above; settings such as the trip flags, firmware fields and limiter
  /// setpoint are not members, so Contains on this list is false for them. The list is created once
  /// and shared by all callers.
  /// </summary>
  public static List<string> AlarmControlTypes { get; } = new()
  {
    MaintainTemperature,
    ControlBand,
    LowTemperatureAlarm,
    HighTemperatureAlarm,
    HighTemperatureTrip,
    LowCurrentAlarm,
    HighCurrentAlarm,
    HighCurrentTrip,
    HighGroundCurrentAlarm,
    HighGroundCurrentTrip
  };
}
