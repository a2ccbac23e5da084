/*
 * Pairs a setting's unit value with the range it must fall in; the range validator reads both.
 */
using Galvinia.TraceNetCloud.Core.ValueObjects;

namespace Galvinia.TraceNetCloud.Domain.ValueObjects;

public class SettingValueValidationObject
{
    public SettingValueValidationObject(UnitValue unitValue, ValueRange valueRange)
    {
        UnitValue = unitValue;
        ValueRange = valueRange;
    }
    
    public UnitValue UnitValue { get; }
    public ValueRange ValueRange { get; }
}
