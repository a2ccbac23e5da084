/*
 * Groups reading types into six byte-coded categories with display labels; each EmbryxReadingType
 * names its category in its metadata.
 */
using System.ComponentModel;

namespace Galvinia.TraceNetCloud.Dalrevik.Enumerations.Readings;

public enum ReadingCategory : byte
{
	[Description("Other")]
	Other = 0,
	[Description("Temperature")]
	Temperature = 1,
	[Description("Ground Current")]
	GroundCurrent = 2,
	[Description("Current")]
	Current = 3,
	[Description("Power")]
	Power = 4,
	[Description("Limiter")]
	Limiter = 5
}
