/*
 * Maps unit codes stored as bytes to short unit strings and back, through two hand-kept
 * dictionaries that must stay in step when a unit is added.
 */
namespace Galvinia.TraceNetCloud.Core.Constants;

[Obsolete("Use the Unit enum")]
public static class Units
{
  public const string Celsius = "degC";
  public const string Fahrenheit = "degF";
  public const string Kelvin = "K";
  public const string Rankine = "degR";
  public const string Volts = "V";
  public const string Amps = "A";
  public const string Milliamps = "mA";
  public const string AmperesPerHour = "A/hr";
  public const string Watts = "W";
  public const string WattHours = "Wh";
  public const string WattsPerFoot = "W/ft";
  public const string WattsPerMeter = "W/m";
  public const string Feet = "ft";
  public const string Meters = "m";
  public const string DegreesLatitude = "degLat";
  public const string DegreesLongitude = "degLong";
  public const string Other = "other";
  public const string Percent = "percent";
  public const string Unitless = "none";
  public const string Seconds = "seconds";
  public const string Minutes = "minutes";
  public const string Hours = "hours";
  public const string Days = "days";

  /// <summary>
  /// Code 0 maps to an empty string, and codes 23 and 24 use literals with no named constant. The
  /// indexer throws KeyNotFoundException for a code above 25; TryGetValue avoids that.
  /// </summary>
  public static readonly Dictionary<byte, string> UnitsValueToString = new()
  {
    { 0, "" },
    { 1, Celsius },
    { 2, Fahrenheit },
    { 3, Kelvin },
    { 4, Rankine },
    { 5, Volts },
    { 6, Milliamps },
    { 7, Amps },
    { 8, AmperesPerHour },
    { 9, Watts },
    { 10, WattsPerFoot },
    { 11, WattsPerMeter },
    { 12, Feet },
    { 13, Meters },
    { 14, DegreesLatitude },
    { 15, DegreesLongitude },
    { 16, Other },
    { 17, Percent },
    { 18, Unitless },
    { 19, Seconds },
    { 20, Minutes },
    { 21, Hours },
    { 22, Days },
    { 23, "ohms" }, //ohms
    { 24, "Hertz" }, //Hertz
    { 25, WattHours }
  };

  /// <summary>
  /// Extra aliases make this map many-to-one: "Empty" also gives 0 and "None" also gives 18, so
  /// "None" goes to 18 and back as "none". Keys compare case-sensitively, so "NONE" is not found.
  /// Code 6 is milliamps and 7 amps, the reverse of the constant order above.
  /// </summary>
  public static readonly Dictionary<string, byte> UnitsStringToValue = new()
  {
    { "", 0 }, { "Empty", 0 },
    { Celsius, 1 },
    { Fahrenheit, 2 },
    { Kelvin, 3 },
    { Rankine, 4 },
    { Volts, 5 },
    { Milliamps, 6 },
    { Amps, 7 },
    { AmperesPerHour, 8 },
    { Watts, 9 },
    { WattsPerFoot, 10 },
    { WattsPerMeter, 11 },
    { Feet, 12 },
    { Meters, 13 },
    { DegreesLatitude, 14 },
    { DegreesLongitude, 15 },
    { Other, 16 },
    { Percent, 17 },
    { Unitless, 18 }, { "None", 18 },
    { Seconds, 19 },
    { Minutes, 20 },
    { Hours, 21 },
    { Days, 22 },
    { "ohms", 23 },
    { "Hertz", 24 },
    { WattHours, 25 }
  };
}
