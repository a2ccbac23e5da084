using System;
using Galvinia.TraceNetCloud.Core.Extensions;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;
using Galvinia.TraceNetCloud.Dalrevik.Extensions;
using UnitsNet;

namespace Galvinia.TraceNetCloud.Dalrevik.Helper;

/// <summary>
/// This class takes care of converting each type of unit on the fly. This is a bit inefficient, but simpler to implement at scale.
/// </summary>
public static class UnitConverter
{
    /// <summary>
    /// Returns the value unchanged when the units match or either side is None, so a missing unit
    /// never causes a conversion error.
    /// </summary>
    public static double Convert(this double value, Unit fromUnit, Unit toUnit, bool isDelta = false)
    {
        if (fromUnit == toUnit || fromUnit == Unit.None || toUnit == Unit.None)
            return value;

        var from = fromUnit.UnitType();
        var to = toUnit.UnitType();
        // Converting across kinds, such as length to temperature, is an error rather than a
        // pass-through.
        if (from != to)
            throw new Exception($"Cannot convert between unit types! {from}.{fromUnit} -> {to}.{toUnit}");

        return from switch
        {
            UnitType.None => value,
            UnitType.Length => value.FromLength(fromUnit).ToLength(toUnit),
            UnitType.Temperature => isDelta ? value.FromTemperatureDelta(fromUnit).ToTemperatureDelta(toUnit) : value.FromTemperature(fromUnit).ToTemperature(toUnit),
            UnitType.ElectricCurrent => value.FromElectricCurrent(fromUnit).ToElectricCurrent(toUnit),
            UnitType.ElectricCharge => value.FromElectricCharge(fromUnit).ToElectricCharge(toUnit),
            UnitType.ElectricPotential => value.FromElectricPotential(fromUnit).ToElectricPotential(toUnit),
            UnitType.ElectricalResistance => value.FromElectricResistance(fromUnit).ToElectricResistance(toUnit),
            UnitType.Power => value.FromPower(fromUnit).ToPower(toUnit),
            UnitType.LinearPowerDensity => value.FromLinearPowerDensity(fromUnit).ToLinearPowerDensity(toUnit),
            UnitType.Time => value.FromTime(fromUnit).ToTime(toUnit),
            _ => throw new NotSupportedException($"This Unit Type conversion is not supported ({from})")
        };
    }

    /// <summary>
    /// Converts the supplied value to the equivalent UnitsNet object.
    /// </summary>
    /// <param name="value">The value to convert.</param>
    /// <param name="from">The unit to convert from.</param>
    /// <returns>The relevant UnitsNet Length object.</returns>
    private static Length FromLength(this double value, Unit from) => from switch
    {
        Unit.Feet => Length.FromFeet(value),
        Unit.Meters => Length.FromMeters(value),
        _ => throw new NotSupportedException($"The following {from.UnitType()} Unit is not supported, or is not a valid {nameof(Length).ToSentence()}: {from}")
    };

    /// <summary>
    /// Converts a UnitsNet Length object to a double in the supplied unit.
    /// </summary>
    /// <param name="length">The Value to convert.</param>
    /// <param name="to">The unit to convert to.</param>
    /// <returns>The unit value of the supplied Length object.</returns>
    /// <exception cref="NotSupportedException">Thrown when an unsupported unit is specified.</exception>
    private static double ToLength(this Length length, Unit to) => to switch
    {
        Unit.Feet => length.Feet,
        Unit.Meters => length.Meters,
        _ => throw new NotSupportedException($"The following conversion is not supported: {length.Unit} toUnit {to}")
    };

    /// <summary>
    /// Converts the supplied value to the equivalent UnitsNet object.
    /// </summary>
    /// <param name="value">The value to convert.</param>
    /// <param name="from">The unit to convert from.</param>
    /// <returns>The relevant UnitsNet Temperature object.</returns>
    private static Temperature FromTemperature(this double value, Unit from) => from switch
    {
        Unit.Celsius => Temperature.FromDegreesCelsius(value),
        Unit.Fahrenheit => Temperature.FromDegreesFahrenheit(value),
        Unit.Kelvin => Temperature.FromKelvins(value),
        Unit.Rankine => Temperature.FromDegreesRankine(value),
        _ => throw new NotSupportedException($"The following {from.UnitType()} Unit is not supported, or is not a valid {nameof(Temperature).ToSentence()}: {from}")
    };

    /// <summary>
    /// Converts a UnitsNet Temperature object to a double in the supplied unit.
    /// </summary>
    /// <param name="temperature">The Value to convert.</param>
    /// <param name="to">The unit to convert to.</param>
    /// <returns>The unit value of the supplied Temperature object.</returns>
    /// <exception cref="NotSupportedException">Thrown when an unsupported unit is specified.</exception>
    private static double ToTemperature(this Temperature temperature, Unit to) => to switch
    {
        Unit.Celsius => temperature.DegreesCelsius,
        Unit.Fahrenheit => temperature.DegreesFahrenheit,
        Unit.Kelvin => temperature.Kelvins,
        Unit.Rankine => temperature.DegreesRankine,
        _ => throw new NotSupportedException($"The following conversion is not supported: {temperature.Unit} toUnit {to}")
    };

    /// <summary>
    /// Converts the supplied value to the equivalent UnitsNet object.
    /// </summary>
    /// <param name="value">The value to convert.</param>
    /// <param name="from">The unit to convert from.</param>
    /// <returns>The relevant UnitsNet TemperatureDelta object.</returns>
    private static TemperatureDelta FromTemperatureDelta(this double value, Unit from) => from switch
    {
        Unit.Celsius => TemperatureDelta.FromDegreesCelsius(value),
        Unit.Fahrenheit => TemperatureDelta.FromDegreesFahrenheit(value),
        Unit.Kelvin => TemperatureDelta.FromKelvins(value),
        Unit.Rankine => TemperatureDelta.FromDegreesRankine(value),
        _ => throw new NotSupportedException($"The following {from.UnitType()} Unit is not supported, or is not a valid {nameof(TemperatureDelta).ToSentence()}: {from}")
    };

    /// <summary>
    /// Converts a UnitsNet TemperatureDelta object to a double in the supplied unit.
    /// </summary>
    /// <param name="temperature">The Value to convert.</param>
    /// <param name="to">The unit to convert to.</param>
    /// <returns>The unit value of the supplied TemperatureDelta object.</returns>
    /// <exception cref="NotSupportedException">Thrown when an unsupported unit is specified.</exception>
    private static double ToTemperatureDelta(this TemperatureDelta temperature, Unit to) => to switch
    {
        Unit.Celsius => temperature.DegreesCelsius,
        Unit.Fahrenheit => temperature.DegreesFahrenheit,
        Unit.Kelvin => temperature.Kelvins,
        Unit.Rankine => temperature.DegreesRankine,
        _ => throw new NotSupportedException($"The following conversion is not supported: {temperature.Unit} toUnit {to}")
    };

    /// <summary>
    /// Converts the supplied value to the equivalent UnitsNet object.
    /// </summary>
    /// <param name="value">The value to convert.</param>
    /// <param name="from">The unit to convert from.</param>
    /// <returns>The relevant UnitsNet ElectricCurrent object.</returns>
    private static ElectricCurrent FromElectricCurrent(this double value, Unit from) => from switch
    {
        Unit.Milliamps => ElectricCurrent.FromMilliamperes(value),
        Unit.Amps => ElectricCurrent.FromAmperes(value),
        _ => throw new NotSupportedException($"The following {from.UnitType()} Unit is not supported, or is not a valid {nameof(ElectricCurrent).ToSentence()}: {from}")
    };

    /// <summary>
    /// Converts a UnitsNet ElectricCurrent object to a double in the supplied unit.
    /// </summary>
    /// <param name="current">The Value to convert.</param>
    /// <param name="to">The unit to convert to.</param>
    /// <returns>The unit value of the supplied ElectricCurrent object.</returns>
    /// <exception cref="NotSupportedException">Thrown when an unsupported unit is specified.</exception>
    private static double ToElectricCurrent(this ElectricCurrent current, Unit to) => to switch
    {
        Unit.Milliamps => current.Milliamperes,
        Unit.Amps => current.Amperes,
        _ => throw new NotSupportedException($"The following conversion is not supported: {current.Unit} toUnit {to}")
    };

    /// <summary>
    /// Converts the supplied value to the equivalent UnitsNet object.
    /// </summary>
    /// <param name="value">The value to convert.</param>
    /// <param name="from">The unit to convert from.</param>
    /// <returns>The relevant UnitsNet ElectricCharge object.</returns>
    private static ElectricCharge FromElectricCharge(this double value, Unit from) => from switch
    {
        Unit.AmperesPerHour => ElectricCharge.FromAmpereHours(value),
        _ => throw new NotSupportedException($"The following {from.UnitType()} Unit is not supported, or is not a valid {nameof(ElectricCharge).ToSentence()}: {from}")
    };

    /// <summary>
    /// Converts a UnitsNet ElectricCharge object to a double in the supplied unit.
    /// </summary>
    /// <param name="charge">The Value to convert.</param>
    /// <param name="to">The unit to convert to.</param>
    /// <returns>The unit value of the supplied ElectricCharge object.</returns>
    /// <exception cref="NotSupportedException">Thrown when an unsupported unit is specified.</exception>
    private static double ToElectricCharge(this ElectricCharge charge, Unit to) => to switch
    {
        Unit.AmperesPerHour => charge.AmpereHours,
        _ => throw new NotSupportedException($"The following conversion is not supported: {charge.Unit} toUnit {to}")
    };

    /// <summary>
    /// Converts the supplied value to the equivalent UnitsNet object.
    /// </summary>
    /// <param name="value">The value to convert.</param>
    /// <param name="from">The unit to convert from.</param>
    /// <returns>The relevant UnitsNet ElectricPotential object.</returns>
    private static ElectricPotential FromElectricPotential(this double value, Unit from) => from switch
    {
        Unit.Volts => ElectricPotential.FromVolts(value),
        _ => throw new NotSupportedException($"The following {from.UnitType()} Unit is not supported, or is not a valid {nameof(ElectricPotential).ToSentence()}: {from}")
    };

    /// <summary>
    /// Converts a UnitsNet ElectricPotential object to a double in the supplied unit.
    /// </summary>
    /// <param name="potential">The Value to convert.</param>
    /// <param name="to">The unit to convert to.</param>
    /// <returns>The unit value of the supplied ElectricPotential object.</returns>
    /// <exception cref="NotSupportedException">Thrown when an unsupported unit is specified.</exception>
    private static double ToElectricPotential(this ElectricPotential potential, Unit to) => to switch
    {
        Unit.Volts => potential.Volts,
        _ => throw new NotSupportedException($"The following conversion is not supported: {potential.Unit} toUnit {to}")
    };

    /// <summary>
    /// Converts the supplied value to the equivalent UnitsNet object.
    /// </summary>
    /// <param name="value">The value to convert.</param>
    /// <param name="from">The unit to convert from.</param>
    /// <returns>The relevant UnitsNet ElectricResistance object.</returns>
    private static ElectricResistance FromElectricResistance(this double value, Unit from) => from switch
    {
        Unit.Ohms => ElectricResistance.FromOhms(value),
        _ => throw new NotSupportedException($"The following {from.UnitType()} Unit is not supported, or is not a valid {nameof(ElectricResistance).ToSentence()}: {from}")
    };

    /// <summary>
    /// Converts a UnitsNet ElectricResistance object to a double in the supplied unit.
    /// </summary>
    /// <param name="Resistance">The Value to convert.</param>
    /// <param name="to">The unit to convert to.</param>
    /// <returns>The unit value of the supplied ElectricResistance object.</returns>
    /// <exception cref="NotSupportedException">Thrown when an unsupported unit is specified.</exception>
    private static double ToElectricResistance(this ElectricResistance Resistance, Unit to) => to switch
    {
        Unit.Ohms => Resistance.Ohms,
        _ => throw new NotSupportedException($"The following conversion is not supported: {Resistance.Unit} toUnit {to}")
    };

    /// <summary>
    /// Converts the supplied value to the equivalent UnitsNet object.
    /// </summary>
    /// <param name="value">The value to convert.</param>
    /// <param name="from">The unit to convert from.</param>
    /// <returns>The relevant UnitsNet Power object.</returns>
    private static Power FromPower(this double value, Unit from) => from switch
    {
        Unit.Watts => Power.FromWatts(value),
        _ => throw new NotSupportedException($"The following {from.UnitType()} Unit is not supported, or is not a valid {nameof(Power).ToSentence()}: {from}")
    };

    /// <summary>
    /// Converts a UnitsNet Power object to a double in the supplied unit.
    /// </summary>
    /// <param name="power">The Value to convert.</param>
    /// <param name="to">The unit to convert to.</param>
    /// <returns>The unit value of the supplied Power object.</returns>
    /// <exception cref="NotSupportedException">Thrown when an unsupported unit is specified.</exception>
    private static double ToPower(this Power power, Unit to) => to switch
    {
        Unit.Watts => System.Convert.ToDouble(power.Watts),
        _ => throw new NotSupportedException($"The following conversion is not supported: {power.Unit} toUnit {to}")
    };


    /// <summary>
    /// Converts the supplied value to the equivalent UnitsNet object.
    /// </summary>
    /// <param name="value">The value to convert.</param>
    /// <param name="from">The unit to convert from.</param>
    /// <returns>The relevant UnitsNet LinearPowerDensity object.</returns>
    private static LinearPowerDensity FromLinearPowerDensity(this double value, Unit from) => from switch
    {
        Unit.WattsPerFoot => LinearPowerDensity.FromWattsPerFoot(value),
        Unit.WattsPerMeter => LinearPowerDensity.FromWattsPerMeter(value),
        _ => throw new NotSupportedException($"The following {from.UnitType()} Unit is not supported, or is not a valid {nameof(LinearPowerDensity).ToSentence()}: {from}")
    };

    /// <summary>
    /// Converts a UnitsNet LinearPowerDensity object to a double in the supplied unit.
    /// </summary>
    /// <param name="powerDensity">The Value to convert.</param>
    /// <param name="to">The unit to convert to.</param>
    /// <returns>The unit value of the supplied LinearPowerDensity object.</returns>
    /// <exception cref="NotSupportedException">Thrown when an unsupported unit is specified.</exception>
    private static double ToLinearPowerDensity(this LinearPowerDensity powerDensity, Unit to) => to switch
    {
        Unit.WattsPerFoot => powerDensity.WattsPerFoot,
        Unit.WattsPerMeter => powerDensity.WattsPerMeter,
        _ => throw new NotSupportedException($"The following conversion is not supported: {powerDensity.Unit} toUnit {to}")
    };

    /// <summary>
    /// Converts the supplied time value to seconds.
    /// </summary>
    /// <param name="value">The value to convert.</param>
    /// <param name="from">The unit to convert from.</param>
    /// <returns>The value in seconds.</returns>
    private static double FromTime(this double value, Unit from) => from switch
    {
        Unit.Seconds => value * TimeSpan.FromSeconds(1).TotalSeconds,
        Unit.Minutes => value * TimeSpan.FromMinutes(1).TotalSeconds,
        Unit.Hours => value * TimeSpan.FromHours(1).TotalSeconds,
        Unit.Days => value * TimeSpan.FromDays(1).TotalSeconds,
        _ => throw new NotSupportedException($"The following Time Unit is not supported, or is not a valid time: {from}")
    };

    /// <summary>
    /// Converts a value in seconds to a double in the supplied unit.
    /// </summary>
    /// <param name="seconds">The Value to convert.</param>
    /// <param name="to">The unit to convert to.</param>
    /// <returns>The value in the supplied unit.</returns>
    /// <exception cref="NotSupportedException">Thrown when an unsupported unit is specified.</exception>
    private static double ToTime(this double seconds, Unit to) => to switch
    {
        Unit.Seconds => seconds / TimeSpan.FromSeconds(1).TotalSeconds,
        Unit.Minutes => seconds / TimeSpan.FromMinutes(1).TotalSeconds,
        Unit.Hours => seconds / TimeSpan.FromHours(1).TotalSeconds,
        Unit.Days => seconds / TimeSpan.FromDays(1).TotalSeconds,
        _ => throw new NotSupportedException($"The following conversion is not supported: {Unit.None} toUnit {to}")
    };
}
