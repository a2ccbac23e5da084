namespace Galvinia.TraceNetCloud.Dalrevik.Enumerations.Alarms;

/// <summary>
/// This has no explicit values, so Acknowledge is 0 and Clear is 1.
/// </summary>
public enum AlarmAction
{
	Acknowledge,
	Clear,

	/// <summary>
	/// What an active alarm calls for: ExcessTemperature for most controllers, HumanIntervention
	/// for those whose alarms need an operator.
	/// </summary>
	ExcessTemperature,
	HumanIntervention,

	/// <summary>
	/// A plain alarm activation entry, with nothing to acknowledge or clear yet.
	/// </summary>
	Activation
}
