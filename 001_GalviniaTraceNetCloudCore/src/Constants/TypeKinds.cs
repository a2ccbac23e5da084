/*
 * Seven kind names as string constants, each equal to its identifier through nameof, for example
 * Device is "Device".
 */
namespace Galvinia.TraceNetCloud.Core.Constants;

public static class TypeKinds
{
    public const string Reading = nameof(Reading);
    public const string Alarm = nameof(Alarm);
    public const string CircuitAlarm = nameof(CircuitAlarm);
    public const string AlarmState = nameof(AlarmState);
    public const string Device = nameof(Device);
    public const string Setting = nameof(Setting);
    public const string Communication = nameof(Communication);
}
