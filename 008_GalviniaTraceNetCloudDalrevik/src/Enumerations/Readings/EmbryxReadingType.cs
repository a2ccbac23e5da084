/*
 * Byte-coded reading types, each tagged with metadata giving a section key, a display name, an
 * order index within its category, its ReadingCategory, the type its value is held as, and an
 * allowed range. Count and status readings use uint, durations use TimeSpan, and coded states use
 * the PowerStateReading and ControlStatusReading enums aliased above. Members are declared by
 * category, not by value, and no member uses 6 or 31.
 */
using Galvinia.TraceNetCloud.Dalrevik.Attributes;
using ControlStatusReading = Galvinia.TraceNetCloud.Dalrevik.Enumerations.Readings.Values.ControlStatusReading;
using PowerStateReading = Galvinia.TraceNetCloud.Dalrevik.Enumerations.Readings.Values.PowerStateReading;

namespace Galvinia.TraceNetCloud.Dalrevik.Enumerations.Readings;

public enum EmbryxReadingType : byte
{
	/// <summary>
	/// None and LimiterReading both equal 0, so a stored 0 maps back to either name, and the zero
	/// default of an unset field already reads as LimiterReading.
	/// </summary>
	None = 0,
	
	/// <summary>
	/// Adding or subtracting 1 at double.MinValue or double.MaxValue is lost to rounding, since
	/// neighbouring doubles at that size are far more than 1 apart. These bounds therefore are the
	/// extreme doubles themselves and leave the range open.
	/// </summary>
	[EmbryxReadingMetadata("readings", "Current", 0, ReadingCategory.Current, typeof(double), RangeMinimum: double.MinValue + 1, RangeMaximum: double.MaxValue - 1)]
	Current = 1,
	
	[EmbryxReadingMetadata("readings", "Ground Current", 0, ReadingCategory.GroundCurrent, typeof(double), RangeMinimum: double.MinValue + 1, RangeMaximum: double.MaxValue - 1)]
	GroundCurrent = 2,
	
	/// <summary>
	/// The five temperature entries pass their range positionally rather than by name: -459.67,
	/// which is absolute zero in degrees Fahrenheit, and 1145, each after a true flag and with a
	/// false flag last.
	/// </summary>
	[EmbryxReadingMetadata("readings", "Temperature", 0, ReadingCategory.Temperature, typeof(double), true, -459.67, true, 1145d, false)]
	Temperature = 3,
	
	/// <summary>
	/// Order indices 0 to 4 place the temperature readings within their category in this sequence:
	/// Temperature, Wireless, R, Ambient, Local.
	/// </summary>
	[EmbryxReadingMetadata("readings", "Wireless Temperature", 1, ReadingCategory.Temperature, typeof(double), true, -459.67, true, 1145d, false)]
	WTemperature = 4, 
	
	[EmbryxReadingMetadata("readings", "R Temperature", 2, ReadingCategory.Temperature, typeof(double), true, -459.67, true, 1145d, false)]
	RTemperature = 25,
	
	[EmbryxReadingMetadata("readings", "Ambient Temperature", 3, ReadingCategory.Temperature, typeof(double), true, -459.67, true, 1145d, false)]
	TemperatureAmbient = 28,
	
	[EmbryxReadingMetadata("readings", "Local Temperature", 4, ReadingCategory.Temperature, typeof(double), true, -459.67, true, 1145d, false)]
	TemperatureLocal = 29,
	
	/// <summary>
	/// Limiter readings hold measurements as double and relay, fault and count codes as uint, and
	/// are ordered 0 to 5 within Limiter.
	/// </summary>
	[EmbryxReadingMetadata("readings", "Limiter Reading", 0, ReadingCategory.Limiter, typeof(double), RangeMinimum: double.MinValue + 1, RangeMaximum: double.MaxValue - 1)]
	LimiterReading = 0,
	
	[EmbryxReadingMetadata("readings", "Limiter Temperature", 1, ReadingCategory.Limiter, typeof(double), RangeMinimum: double.MinValue + 1, RangeMaximum: double.MaxValue - 1)]
	LimiterTemperature = 19,
	
	[EmbryxReadingMetadata("readings", "Limiter Alarm Relay Status", 2, ReadingCategory.Limiter, typeof(uint), RangeMinimum: double.MinValue + 1, RangeMaximum: double.MaxValue - 1)]
	LimiterAlarmRelayStatus = 20,
	
	[EmbryxReadingMetadata("readings", "Limiter Relay Status", 3, ReadingCategory.Limiter, typeof(uint), RangeMinimum: double.MinValue + 1, RangeMaximum: double.MaxValue - 1)]
	LimiterRelayStatus = 21,
	
	[EmbryxReadingMetadata("readings", "Limiter Fault", 4, ReadingCategory.Limiter, typeof(uint), RangeMinimum: double.MinValue + 1, RangeMaximum: double.MaxValue - 1)]
	LimiterFault = 22,
	
	[EmbryxReadingMetadata("readings", "Limiter Switch Count", 5, ReadingCategory.Limiter, typeof(uint), RangeMinimum: double.MinValue + 1, RangeMaximum: double.MaxValue - 1)]
	LimiterSwitchCount = 12,
	
	/// <summary>
	/// Only these Power entries have real bounds: power from 0 upward, resistance from 0 to 8000,
	/// and frequency and power level from 0 to 100.
	/// </summary>
	[EmbryxReadingMetadata("readings", "Power", 0, ReadingCategory.Power, typeof(double), RangeMinimum: 0, RangeMaximum: double.MaxValue - 1)]
	Power = 23,
	
	/// <summary>
	/// Voltage, Resistance, Frequency and PowerCurrentRate all take order index 4 within Power, so
	/// ordering by that index alone leaves them tied.
	/// </summary>
	[EmbryxReadingMetadata("readings", "Voltage", 4, ReadingCategory.Power, typeof(double), RangeMinimum: double.MinValue + 1, RangeMaximum: double.MaxValue - 1)]
	Voltage = 5,
	
	[EmbryxReadingMetadata("readings", "Resistance", 4, ReadingCategory.Power, typeof(double), RangeMinimum: 0, RangeMaximum: 8000)]
	Resistance = 9,
	
	[EmbryxReadingMetadata("readings", "Frequency", 4, ReadingCategory.Power, typeof(double), RangeMinimum: 0, RangeMaximum: 100)]
	Frequency = 27,
	
	[EmbryxReadingMetadata("readings", "Power Level", 1, ReadingCategory.Power, typeof(double), RangeMinimum: 0, RangeMaximum: 100)]
	PowerLevel = 7,
	
	/// <summary>
	/// PowerState is held as a PowerStateReading code, as ControlStatus is held as a
	/// ControlStatusReading code, instead of as a plain number.
	/// </summary>
	[EmbryxReadingMetadata("readings", "Power State", 2, ReadingCategory.Power, typeof(PowerStateReading), RangeMinimum: double.MinValue + 1, RangeMaximum: double.MaxValue - 1)]
	PowerState = 8,
	
	[EmbryxReadingMetadata("readings", "Power Accumulator", 3, ReadingCategory.Power, typeof(uint), RangeMinimum: double.MinValue + 1, RangeMaximum: double.MaxValue - 1)]
	PowerCumulative = 13,
	
	[EmbryxReadingMetadata("readings", "Power Current Rate", 4, ReadingCategory.Power, typeof(uint), RangeMinimum: double.MinValue + 1, RangeMaximum: double.MaxValue - 1)]
	PowerCurrentRate = 14,
	
	[EmbryxReadingMetadata("readings", "Power Accumulation", 5, ReadingCategory.Power, typeof(uint), RangeMinimum: double.MinValue + 1, RangeMaximum: double.MaxValue - 1)]
	PowerAccumulation = 24,
	
	/// <summary>
	/// Both time-until readings and the time since reset are held as TimeSpan.
	/// </summary>
	[EmbryxReadingMetadata("readings", "Time Until Power On", 6, ReadingCategory.Power, typeof(TimeSpan), RangeMinimum: double.MinValue + 1, RangeMaximum: double.MaxValue - 1)]
	PowerTimeUntilPowerOn = 15,
	
	[EmbryxReadingMetadata("readings", "Time Until Power Off", 7, ReadingCategory.Power, typeof(TimeSpan), RangeMinimum: double.MinValue + 1, RangeMaximum: double.MaxValue - 1)]
	PowerTimeUntilPowerOff = 16,
	
	/// <summary>
	/// OperationalTimeSincePowerOn is the only entry filed under the info section rather than
	/// readings, and it is labelled Time Since Reset.
	/// </summary>
	[EmbryxReadingMetadata("info", "Time Since Reset", 8, ReadingCategory.Power, typeof(TimeSpan), RangeMinimum: double.MinValue + 1, RangeMaximum: double.MaxValue - 1)]
	OperationalTimeSincePowerOn = 26,
	
	[EmbryxReadingMetadata("readings", "Control Sensor", 1, ReadingCategory.Other, typeof(uint), RangeMinimum: double.MinValue + 1, RangeMaximum: double.MaxValue - 1)]
	ControlSensor = 10,
	
	[EmbryxReadingMetadata("readings", "Control Status", 2, ReadingCategory.Other, typeof(ControlStatusReading), RangeMinimum: double.MinValue + 1, RangeMaximum: double.MaxValue - 1)]
	ControlStatus = 30,
	
	[EmbryxReadingMetadata("readings", "Switch Count", 3, ReadingCategory.Other, typeof(uint), RangeMinimum: double.MinValue + 1, RangeMaximum: double.MaxValue - 1)]
	SwitchCount = 11,
	
	[EmbryxReadingMetadata("readings", "Relay Status", 4, ReadingCategory.Other, typeof(uint), RangeMinimum: double.MinValue + 1, RangeMaximum: double.MaxValue - 1)]
	RelayStatus = 17,
	
	[EmbryxReadingMetadata("readings", "Fault", 5, ReadingCategory.Other, typeof(uint), RangeMinimum: double.MinValue + 1, RangeMaximum: double.MaxValue - 1)]
	Fault = 18,
	
	/// <summary>
	/// RelaySwitchCount and the two control entries below hold int, unlike the uint counts above.
	/// RelaySwitchCount and ControlCount share order index 8 within Other.
	/// </summary>
	[EmbryxReadingMetadata("readings", "Relay Switch Count", 8, ReadingCategory.Other, typeof(int), RangeMinimum: double.MinValue + 1, RangeMaximum: double.MaxValue - 1)]
	RelaySwitchCount = 34,
	
	/// <summary>
	/// DeviceType.AllDevices marks these two as compatible with every device type.
	/// </summary>
	[EmbryxReadingMetadata("readings", "Control Input", 7, ReadingCategory.Other, typeof(int), RangeMinimum: double.MinValue + 1, RangeMaximum: double.MaxValue - 1)]
	[DeviceCompatibility(DeviceType.AllDevices)]
	ControlInput = 32,

	[EmbryxReadingMetadata("readings", "Control Count", 8, ReadingCategory.Other, typeof(int), RangeMinimum: double.MinValue + 1, RangeMaximum: double.MaxValue - 1)]
	[DeviceCompatibility(DeviceType.AllDevices)]
	ControlCount = 33

}
