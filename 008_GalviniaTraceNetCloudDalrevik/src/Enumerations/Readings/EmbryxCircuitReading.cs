/*
 * Byte codes 1 to 24 for a circuit's reading kinds, with Description labels on two entries. They
 * are numbered apart from EmbryxReadingType, where Resistance is 9 rather than 6, so map between
 * the two by name and not by number.
 */
using System.ComponentModel;

namespace Galvinia.TraceNetCloud.Dalrevik.Enumerations.Readings;

public enum EmbryxCircuitReading : byte {
	Current = 1,
	GroundCurrent = 2,
	Temperature = 3,
	RTemperature = 4,
	Voltage = 5,
	Resistance = 6,
	[Description("Heater Percentage")]
	PowerLevel = 7,
	[Description("Circuit Status")]
	PowerState = 8,
	ControlSensor = 9,
	SwitchCount = 10,
	LimiterSwitchCount = 11,
	PowerCumulative = 12,
	PowerCurrentRate = 13,
	PowerTimeUntilPowerOn = 14,
	PowerTimeUntilPowerOff = 15,
	RelayStatus = 16,
	Fault = 17,
	LimiterTemperature = 18,
	LimiterAlarmRelayStatus = 19,
	LimiterRelayStatus = 20,
	LimiterFault = 21,
	Power = 22,
	PowerAccumulation = 23,
	Frequency = 24
}
