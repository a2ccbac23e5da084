/*
 * Byte-coded alarm types a circuit can raise, each with a display label in the standard
 * Description attribute. Codes cluster by kind: 20s for temperature, 30s for current, 40s for
 * ground current, 70s for sensor and circuit faults, 80s and 90s for control and limiter
 * conditions, 96 to 104 for RTD faults, and 110s to 120s for device conditions. Declaration order
 * is not numeric order, so anything that sorts or ranges over alarms must go by the values.
 */
using System.ComponentModel;
using Galvinia.TraceNetCloud.Dalrevik.Attributes;

namespace Galvinia.TraceNetCloud.Dalrevik.Enumerations.Alarms;

public enum EmbryxAlarmType : byte {
	/// <summary>
	/// None takes 0 implicitly, which is the default of the byte, so an unset alarm type reads as
	/// None.
	/// </summary>
	None,
	[Description("Programming Alarm")]
	ProgrammingError = 10,
	[Description("Software Fault")]
	SoftwareFault = 11,
	[Description("Low Temperature Alarm")]
	TemperatureLow = 20,
	[Description("High Temperature Alarm")]
	TemperatureHigh = 21,
	[Description("High Temperature Trip")]
	TemperatureTrip = 22,
	[Description("Temperature High Control")]
	TemperatureHigh_Control = 23,
	[Description("Temperature Low Control")]
	TemperatureLow_Control = 24,
	[Description("Low Current Alarm")]
	CurrentLow = 30,
	[Description("High Current Alarm")]
	CurrentHigh = 31,
	[Description("High Current Trip")]
	CurrentTrip = 32,
	[Description("High Ground Current Alarm")]
	GroundCurrentHigh = 40,
	[Description("High Ground Current Trip")]
	GroundCurrentTrip = 41,
	/// <summary>
	/// GroundFault is 128, outside the 40s block it is declared in; reordering declarations never
	/// changes the explicit values, so keep them when moving members.
	/// </summary>
	[Description("Ground Fault")]
	GroundFault = 128,
	[Description("Power Off Alarm")]
	PowerOff = 50,
	[Description("Open Alarm")]
	Open = 60,
	[Description("Unspecified Fault")]
	UnspecifiedFault = 70,
	[Description("RTD Fault")]
	RtdFault = 71,
	[Description("Circuit Fault")]
	CircuitFault = 72,
	/// <summary>
	/// GroundCTFault (73) and GroundCtFault (121) differ in name only by letter case but carry
	/// different values and labels, so matching names case-insensitively cannot tell them apart.
	/// </summary>
	[Description("Ground Circuit Fault")]
	GroundCTFault = 73,
	[Description("All RTDs in Fault")]
	RtdFaultAll = 74,
	[Description("RTD Communication Error")]
	RtdCommFault = 75,
	[Description("All RTDs in Communication Error")]
	RtdCommFaultAll = 76,
	[Description("RTD Battery Low")]
	WirelessRtdBatteryLow = 77,
	[Description("Switch Failure")]
	SwitchFailure = 78,
	[Description("Cycle Count")]
	CycleCount = 79,
	[Description("Power Limiting")]
	PowerLimiting = 110,
	[Description("Control Band Limiting")]
	CbLimiting = 111,
	[Description("Protection Trip")]
	ProtectionTrip = 112,
	[Description("Voltage Low")]
	VoltageLow = 113,
	[Description("Voltage High")]
	VoltageHigh = 114,
	[Description("EEPROM Failure")]
	EepromFailure = 115,
	/// <summary>
	/// EepromFail is a second name for 115, the same value as EepromFailure, and has no Description
	/// of its own; because two names share the value, Enum.ToString on 115 may return either.
	/// </summary>
	EepromFail = 115,
	[Description("Communication Failure")]
	CommFailure = 116,
	/// <summary>
	/// CommError is the only member marked LocalAlarm, and at 129 it is also the highest value.
	/// </summary>
	[Description("Comm Error")]
	[LocalAlarm]
	CommError = 129,
	[Description("Temperature Fault")]
	TemperatureFault = 127,
	[Description("RTD Fault Control")]
	RtdFault_Control = 80,
	/// <summary>
	/// RtdFaultLocal is the only member here that also names a localization code for its label.
	/// </summary>
	[Description("RTD Fault Local")]
	[EmbryxEnumValueMetadata(LocalizationCode: "rtdFault.local")]
	RtdFaultLocal = 104,
	/// <summary>
	/// RtdFault_1 to RtdFault_8 take 96 to 103, so sensor n maps to 95 + n; for example, RtdFault_5
	/// is 100. RtdFaultLocal follows at 104.
	/// </summary>
	[Description("RTD Fault 1")]
	RtdFault_1 = 96,
	[Description("RTD Fault 2")]
	RtdFault_2 = 97,
	[Description("RTD Fault 3")]
	RtdFault_3 = 98,
	[Description("RTD Fault 4")]
	RtdFault_4 = 99,
	[Description("RTD Fault 5")]
	RtdFault_5 = 100,
	[Description("RTD Fault 6")]
	RtdFault_6 = 101,
	[Description("RTD Fault 7")]
	RtdFault_7 = 102,
	[Description("RTD Fault 8")]
	RtdFault_8 = 103,
	[Description("Limiter Comm Fault")]
	LimiterCommFault = 81,
	[Description("Limiter Trip")]
	LimiterTrip = 82,
	[Description("Heater Timer")]
	HeaterTimer = 83,
	[Description("Switch Limiting")]
	SwitchLimiting = 84,
	[Description("LoadShed Source Failure")]
	LoadShedSourceFailure = 85,
	[Description("Configuration Lost")]
	ConfigLost = 86,
	[Description("Setting Lost")]
	SettingsLost = 87,
	[Description("Digital Input Source")]
	DigitalInputSource = 88,
	[Description("Digital Input Alarm")]
	DigitalInputAlarm = 89,
	[Description("Contactor Cycle Count")]
	ContactorCycleCount = 90,
	[Description("Breaker Limiting")]
	BreakerLimiting = 91,
	[Description("Output Limiting")]
	OutputLimiting = 92,
	[Description("Device Reset")]
	DeviceReset = 93,
	[Description("Low Resistance Alarm")]
	ResistanceLow = 94,
	[Description("High Resistance Alarm")]
	ResistanceHigh = 95,
	[Description("Controller Reset")]
	ControllerReset = 117,
	[Description("EEPROM Fault")]
	EepromFault = 118,
	[Description("EEPROM Serial Fault")]
	EepromSerialFault = 119,
	[Description("Comm Fault")]
	CommFault = 120,
	[Description("Ground CT Fault")]
	GroundCtFault = 121,
	[Description("Fail Safe")]
	FailSafe = 122,
	[Description("Power State")]
	PowerState = 123,
	[Description("Date/Time Error")]
	DatetimeError = 124,
	[Description("Relay Closed")]
	RelayClosed = 125,
	[Description("Relay Failure")]
	RelayFailure = 126
}
