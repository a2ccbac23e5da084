/*
 * Byte-coded measurement units, each tagged with a UnitString pair and a UnitType for its physical
 * quantity. The pair holds a plain ASCII token and a display symbol, such as degC and °C for
 * Celsius. Dimensionless and geographic units, like percent and latitude, fall under
 * UnitType.None.
 */
using Galvinia.TraceNetCloud.Dalrevik.Attributes;

namespace Galvinia.TraceNetCloud.Dalrevik.Enumerations;

public enum Unit : byte
{
	/// <summary>
	/// Empty, with empty strings, is the zero default of the byte and is distinct from None = 18,
	/// whose strings are none and None.
	/// </summary>
	[UnitString("", "")]
	[UnitType(UnitType.None)]
	Empty = 0,

	[UnitString("degC", "°C")]
	[UnitType(UnitType.Temperature)]
	Celsius = 1,
	[UnitString("degF", "°F")]
	[UnitType(UnitType.Temperature)]
	Fahrenheit = 2,
	[UnitString("K", "K")]
	[UnitType(UnitType.Temperature)]
	Kelvin = 3,
	[UnitString("degR", "°R")]
	[UnitType(UnitType.Temperature)]
	Rankine = 4,
	
	[UnitString("V", "V")]
	[UnitType(UnitType.ElectricPotential)]
	Volts = 5,
	[UnitString("mA", "mA")]
	[UnitType(UnitType.ElectricCurrent)]
	Milliamps = 6,
	[UnitString("A", "A")]
	[UnitType(UnitType.ElectricCurrent)]
	Amps = 7,
	[UnitString("A/hr", "A/hr")]
	[UnitType(UnitType.ElectricCharge)]
	AmperesPerHour = 8,
	[UnitString("W", "W")]
	[UnitType(UnitType.Power)]
	Watts = 9,
	/// <summary>
	/// WattsPerHour takes 25 although it is declared beside Watts, so the highest value is 25, not
	/// that of the last declared member, Hertz at 24.
	/// </summary>
	[UnitString("Wh", "Wh")]
	[UnitType(UnitType.Power)]
	WattsPerHour = 25,
	[UnitString("W/ft", "W/ft")]
	[UnitType(UnitType.LinearPowerDensity)]
	WattsPerFoot = 10,
	[UnitString("W/m", "W/m")]
	[UnitType(UnitType.LinearPowerDensity)]
	WattsPerMeter = 11,
	
	[UnitString("ft", "ft")]
	[UnitType(UnitType.Length)]
	Feet = 12,
	[UnitString("m", "m")]
	[UnitType(UnitType.Length)]
	Meters = 13,
	
	[UnitString("degLat", "°Lat")]
	[UnitType(UnitType.None)]
	DegreesLatitude = 14,
	[UnitString("degLong", "°Long")]
	[UnitType(UnitType.None)]
	DegreesLongitude = 15,
	[UnitString("other", "Other")]
	[UnitType(UnitType.None)]
	Other = 16,
	[UnitString("percent", "%")]
	[UnitType(UnitType.None)]
	Percent = 17,
	[UnitString("none", "None")]
	[UnitType(UnitType.None)]
	None = 18,
	
	[UnitString("seconds", "seconds")]
	[UnitType(UnitType.Time)]
	Seconds = 19,
	[UnitString("minutes", "minutes")]
	[UnitType(UnitType.Time)]
	Minutes = 20,
	[UnitString("hours", "hours")]
	[UnitType(UnitType.Time)]
	Hours = 21,
	[UnitString("days", "days")]
	[UnitType(UnitType.Time)]
	Days = 22,
	
	[UnitString("ohms", "ohms")]
	[UnitType(UnitType.ElectricalResistance)]
	Ohms = 23,
	
	[UnitString("Hz", "Hz")]
	[UnitType(UnitType.Frequency)]
	Hertz = 24,
}
