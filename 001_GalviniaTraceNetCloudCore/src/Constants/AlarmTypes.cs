/*
 * Alarm type names as string constants. nameof makes each value match its identifier, so
 * HighCurrentTrip is "HighCurrentTrip", and renaming a member changes the string it produces.
 */
namespace Galvinia.TraceNetCloud.Core.Constants;

public static class AlarmTypes
{
    /// <summary>
    /// As const values, these strings are copied into each assembly compiled against them, so
    /// callers must be rebuilt to see a change.
    /// </summary>
    public const string UnspecifiedFault = nameof(UnspecifiedFault);
    public const string SoftwareFault = nameof(SoftwareFault);
    public const string ProgrammingError = nameof(ProgrammingError);
    public const string Open = nameof(Open);
    public const string LowTemperatureAlarm = nameof(LowTemperatureAlarm);
    public const string HighTemperatureAlarm = nameof(HighTemperatureAlarm);
    public const string HighTemperatureTrip = nameof(HighTemperatureTrip);
    public const string LowCurrentAlarm = nameof(LowCurrentAlarm);
    public const string HighCurrentAlarm = nameof(HighCurrentAlarm);
    public const string HighCurrentTrip = nameof(HighCurrentTrip);
    public const string HighGroundCurrentAlarm = nameof(HighGroundCurrentAlarm);
    public const string HighGroundCurrentTrip = nameof(HighGroundCurrentTrip);
    public const string PowerOff = nameof(PowerOff);
}
