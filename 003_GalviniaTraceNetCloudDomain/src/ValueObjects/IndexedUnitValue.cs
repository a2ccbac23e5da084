/*
 * Holds a setting value as text, together with a unit string and a byte index. It is parsed from a
 * pipe-delimited database string and ordered by unit, then value, then index. It can be converted
 * in place to the controller's temperature display unit.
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

public class IndexedUnitValue : IComparable<IndexedUnitValue>
{
    public IndexedUnitValue() : this(string.Empty, string.Empty, 0) { }
    public IndexedUnitValue(string value) : this(string.Empty, value, 0) { }
    public IndexedUnitValue(string unit, string value) : this(unit, value, 0) { }

    public IndexedUnitValue(string unit, string value, byte index)
    {
        // Unit is never null after construction, but Value keeps whatever is passed, null
        // included.
        Unit = unit ?? string.Empty;
        Value = value;
        Index = index;
    }
    
    public string Unit { get; set; }

    public string Value { get; set; }

    public byte Index { get; set; }

    /// <summary>
    /// Empty or whitespace input gives an empty value. Otherwise the text is split on '|', so
    /// "5|u|2" gives Value "5", Unit taken from "u".ToDisplayUnit() and Index 2. Any count of parts
    /// other than two or three throws.
    /// </summary>
    public static IndexedUnitValue FromDbString(string pipedValues)
    {
        if (string.IsNullOrWhiteSpace(pipedValues))
        {
            return new IndexedUnitValue();
        }

        var parts = pipedValues.Split('|');
        switch (parts.Length)
        {
            case 2:
                return new IndexedUnitValue(parts[1].ToDisplayUnit(), parts[0]);
            case 3:
                // byte.Parse throws when the index is non-numeric or above 255.
                return new IndexedUnitValue(parts[1].ToDisplayUnit(), parts[0], byte.Parse(parts[2]));
        }

        throw new TraceNetCloudException("Invalid IndexedUnitValue string: " + pipedValues);
    }

    /// <summary>
    /// String comparisons are ordinal, so "10" sorts before "9". A null other counts as smaller.
    /// </summary>
    public int CompareTo(IndexedUnitValue other)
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
        
        if (valueComparison != 0)
            return valueComparison;
        
        return Index.CompareTo(other.Index);
    }
    
    /// <summary>
    /// Each read creates a new instance, so changing one does not affect another.
    /// </summary>
    public static IndexedUnitValue Empty => new IndexedUnitValue();

    /// <summary>
    /// Changes and returns this instance. It converts only when the target is not degC, the unit is
    /// a temperature and Value parses as a double. The result is written with one decimal place,
    /// and the unit becomes the target's display string.
    /// </summary>
    public IndexedUnitValue ConvertTemperatureValue(TemperatureUnitSetting controllerTemperatureDisplaySetting, bool isDelta = false)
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
