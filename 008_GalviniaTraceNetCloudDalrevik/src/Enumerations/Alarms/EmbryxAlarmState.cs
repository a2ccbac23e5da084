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
	Active = 255
}
