/*
 * Reading type names; nameof makes each value its identifier, so Voltage is "Voltage".
 */
namespace Galvinia.TraceNetCloud.Core.Constants;

public static class ReadingTypes
{
    public const string Temperature = nameof(Temperature);
    public const string Current = nameof(Current);
    public const string GroundCurrent = nameof(GroundCurrent);
    public const string Voltage = nameof(Voltage);
    public const string LimiterReading = nameof(LimiterReading);
}
