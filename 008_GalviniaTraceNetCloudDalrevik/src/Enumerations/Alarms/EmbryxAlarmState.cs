namespace Galvinia.TraceNetCloud.Dalrevik.Enumerations.Alarms;

public enum EmbryxAlarmState : byte
{
	/// <summary>
	/// Acknowledged, Acknowledging and Clearing take 1, 2 and 3 implicitly. Active is pinned at
	/// 255, the top of the byte range.
	/// </summary>
	Normal = 0,
	Acknowledged, 
	Acknowledging, 
	Clearing,

	/// <summary>
	/// States the web UI shows. The highest value of a circuit's alarms is its state, so the
	/// severities climb (Warning to Error) and Pending sits just below Active.
	/// </summary>
	NA = 4,
	Invalid = 5,
	Unacknowledging = 6,
	CleanUpSilenced = 7,
	Warning = 10,
	Alarm = 11,
	AlarmCode0 = 12,
	Error = 13,
	Multiple = 20,
	Set = 250,
	Pending = 254,
	Active = 255
}
