/*
 * Holds a setting value as text with a unit string, parsed from a value|unit database string.
 * Instances are ordered by unit, then value, and can be converted in place to the controller's
 * temperature display unit.
 */
using System;
using Galvinia.TraceNetCloud.Core.Constants;
using Galvinia.TraceNetCloud.Core.Exceptions;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings.Values;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;
using Galvinia.TraceNetCloud.Dalrevik.Extensions;
using Galvinia.TraceNetCloud.Dalrevik.Helper;

// ReSharper disable once CheckNamespace
namespace Galvinia.TraceNetCloud.Domain.ValueObjects;

public class UnitValue : IComparable<UnitValue>
{
    public UnitValue() : this(string.Empty, string.Empty){}
    public UnitValue(string value) : this(string.Empty, value){}

    public UnitValue(string unit, string value)
    {
        // Unit is never null after construction, but Value keeps whatever is passed, null
        // included.
        Unit = unit ?? string.Empty;
        Value = value;
    }
    
    public string Unit { get; set; }

    public string Value { get; set; }

    /// <summary>
    /// Value comes first and unit second, so var (v, u) = x puts the value in v.
    /// </summary>
    public void Deconstruct(out string value, out string unit)
    {
        value = Value;
        unit = Unit;
    }
    
    /// <summary>
    /// Empty or whitespace input gives an empty UnitValue. Only two-part strings parse, so "5|u|2"
    /// throws here, unlike in IndexedUnitValue.
    /// </summary>
    public static UnitValue FromDbString(string pipedValues)
    {
        if (string.IsNullOrWhiteSpace(pipedValues))
        {
            return new UnitValue();
        }

        var parts = pipedValues.Split('|');
        switch (parts.Length)
        {
            case 2:
                return new UnitValue(parts[1].ToDisplayUnit(), parts[0]);
        }

        throw new TraceNetCloudException("Invalid UnitValue string: " + pipedValues);
    }

    /// <summary>
    /// Compares unit first and then the value text, both ordinally, so "10" sorts before "9". A
    /// null other counts as smaller.
    /// </summary>
    public int CompareTo(UnitValue other)
    {
        if (ReferenceEquals(this, other))
        {
            return 0;
        }

        if (ReferenceEquals(null, other))
        {
            return 1;
        }

        var unitComparison = string.Compare(Unit, other.Unit, StringComparison.Ordinal);
        
        if (unitComparison != 0)
            return unitComparison;

        var valueComparison = string.Compare(Value, other.Value, StringComparison.Ordinal);
        
        return valueComparison;
    }
    
    /// <summary>
    /// Changes this instance and returns it. It converts only for a non-degC target, a temperature
    /// unit and a numeric Value, and writes the result with one decimal place.
    /// </summary>
    public UnitValue ConvertTemperatureValue(TemperatureUnitSetting controllerTemperatureDisplaySetting, bool isDelta = false)
    {
        var unit = (Unit)Units.UnitsStringToValue[Unit.ToEmbryxUnit()];

        if (controllerTemperatureDisplaySetting != TemperatureUnitSetting.degC &&
            unit.UnitType() == UnitType.Temperature &&
            double.TryParse(Value, out var valueDouble))
        {
            var newUnit = (Unit)Units.UnitsStringToValue[controllerTemperatureDisplaySetting.ToString().ToEmbryxUnit()];
            Value = UnitConverter.Convert(valueDouble, unit, newUnit, isDelta).ToString("F1");
            Unit = newUnit.DisplayString();
        }
        
        return this;
    }
}
