/*
 * Physical quantities that Unit members are grouped by through their UnitType attributes,
 * int-backed and numbered 0 to 11 in declaration order.
 */
namespace Galvinia.TraceNetCloud.Dalrevik.Enumerations;

public enum UnitType
{
	None,
	Temperature,
	TemperatureDelta,
	Length,
	ElectricCurrent,
	ElectricCharge,
	ElectricPotential,
	Power,
	LinearPowerDensity,
	Time,
	ElectricalResistance,
	Frequency
}
