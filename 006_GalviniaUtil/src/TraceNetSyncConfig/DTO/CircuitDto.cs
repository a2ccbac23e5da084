/*
 * Describes one circuit entry of the sync config JSON, mapped by Newtonsoft from the exact key
 * names given in each attribute. Only ID, name and processTag are mandatory: Newtonsoft throws a
 * JsonSerializationException when any of them is absent or null. Every other setting is optional
 * and nullable. The thresholds, flags and percentages are held as strings, so no unit conversion
 * or numeric check happens here, and callers that parse them must handle null and malformed text.
 */
using Newtonsoft.Json;

namespace Galvinia.Util.TraceNetSyncConfig.DTO;

public class CircuitDto
{
    /// <summary>
    /// ID is an int, so a JSON value that cannot convert to an integer fails deserialization
    /// instead of yielding 0.
    /// </summary>
    [JsonProperty("ID", Required = Required.Always)]
    public int ID { get; set; }

    [JsonProperty("name", Required = Required.Always)]
    public string Name { get; set; }

    [JsonProperty("processTag", Required = Required.Always)]
    public string ProcessTag { get; set; }

    /// <summary>
    /// From here on every property uses Required.Default, so an absent key leaves the property
    /// null.
    /// </summary>
    [JsonProperty("area", Required = Required.Default)]
    public string? Area { get; set; }

    [JsonProperty("controlType", Required = Required.Default)]
    public string? ControlType { get; set; }

    [JsonProperty("circuitEnabled", Required = Required.Default)]
    public string? CircuitEnabled { get; set; }

    [JsonProperty("relayType", Required = Required.Default)]
    public string? RelayType { get; set; }

    [JsonProperty("sensingType", Required = Required.Default)]
    public string? SensingType { get; set; }

    /// <summary>
    /// Temperature settings are named in degrees C and current ones in amps or milliamps; the text
    /// is stored as received, with no conversion.
    /// </summary>
    [JsonProperty("controlBandInDegreesC", Required = Required.Default)]
    public string? ControlBandInDegreesC { get; set; }

    [JsonProperty("maintainTemperatureInDegreesC", Required = Required.Default)]
    public string? MaintainTemperatureInDegreesC { get; set; }

    [JsonProperty("lowTemperatureAlarmInDegreesC", Required = Required.Default)]
    public string? LowTemperatureAlarmInDegreesC { get; set; }

    [JsonProperty("highTemperatureTripInDegreesC", Required = Required.Default)]
    public string? HighTemperatureTripInDegreesC { get; set; }

    [JsonProperty("highTemperatureAlarmInDegreesC", Required = Required.Default)]
    public string? HighTemperatureAlarmInDegreesC { get; set; }

    [JsonProperty("lowCurrentAlarmInAmps", Required = Required.Default)]
    public string? LowCurrentAlarmInAmps { get; set; }

    [JsonProperty("highCurrentAlarmInAmps", Required = Required.Default)]
    public string? HighCurrentAlarmInAmps { get; set; }

    [JsonProperty("highCurrentTripInAmps", Required = Required.Default)]
    public string? HighCurrentTripInAmps { get; set; }

    [JsonProperty("highGroundCurrentAlarmInMilliamps", Required = Required.Default)]
    public string? HighGroundCurrentAlarmInMilliamps { get; set; }

    [JsonProperty("highGroundCurrentTripInMilliamps", Required = Required.Default)]
    public string? HighGroundCurrentTripInMilliamps { get; set; }

    /// <summary>
    /// The trip flags are strings rather than bool, so interpreting them is left to the consumer.
    /// </summary>
    [JsonProperty("tripOnHighTemperature", Required = Required.Default)]
    public string? TripOnHighTemperature { get; set; }

    [JsonProperty("tripOnHighCurrent", Required = Required.Default)]
    public string? TripOnHighCurrent { get; set; }

    [JsonProperty("tripOnHighGroundCurrent", Required = Required.Default)]
    public string? TripOnHighGroundCurrent { get; set; }

    [JsonProperty("powerAtRTDFaultInPercent", Required = Required.Default)]
    public string? PowerAtRTDFaultInPercent { get; set; }

    [JsonProperty("powerClampInPercent", Required = Required.Default)]
    public string? PowerClampInPercent { get; set; }

    [JsonProperty("nominalVoltage", Required = Required.Default)]
    public string? NominalVoltage { get; set; }

    [JsonProperty("IOMLoadShed", Required = Required.Default)]
    public string? IOMLoadShed { get; set; }

    [JsonProperty("IOMForceOn", Required = Required.Default)]
    public string? IOMForceOn { get; set; }

    /// <summary>
    /// When present, controlRTDs must be a JSON array whose elements each convert to int.
    /// </summary>
    [JsonProperty("controlRTDs", Required = Required.Default)]
    public int[]? ControlRTDs { get; set; }

    /// <summary>
    /// An absent ISOs key leaves the array null rather than empty.
    /// </summary>
    [JsonProperty("ISOs", Required = Required.Default)]
    public string[]? ISOs { get; set; }
}
