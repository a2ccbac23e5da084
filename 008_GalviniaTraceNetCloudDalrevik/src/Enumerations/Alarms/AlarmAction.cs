namespace Galvinia.TraceNetCloud.Dalrevik.Enumerations.Alarms;

/// <summary>
/// This has no explicit values, so Acknowledge is 0 and Clear is 1.
/// </summary>
public enum AlarmAction
{
	Acknowledge,
	Clear,

	/// <summary>
	/// The query side's names for what an active alarm calls for: an excess temperature alarm is
	/// acknowledged, one that needs an operator is cleared; a dashboard activation entry is
	/// acknowledged. The alarm dialog acts on Acknowledge and Clear.
	/// </summary>
	ExcessTemperature = Acknowledge,
	HumanIntervention = Clear,
	Activation = Acknowledge
}
