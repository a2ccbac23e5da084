namespace Galvinia.TraceNetCloud.Dalrevik.Enumerations.Alarms;

/// <summary>
/// This has no explicit values, so Acknowledge is 0 and Clear is 1.
/// </summary>
public enum AlarmAction
{
	Acknowledge,
	Clear
}
