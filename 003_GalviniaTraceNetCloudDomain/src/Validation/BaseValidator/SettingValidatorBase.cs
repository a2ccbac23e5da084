using FluentValidation;
using Galvinia.TraceNetCloud.Domain.ValueObjects;

namespace Galvinia.TraceNetCloud.Domain.Validation.BaseValidator;

/// <summary>
/// Common helpers for settings validators that operate over a dictionary of SettingValueValidationObject.
/// Provides safe parsing of numeric and enum values with default fallbacks.
/// </summary>
public abstract class SettingValidatorBase<T> : AbstractValidator<IReadOnlyDictionary<(T Setting, byte Index), SettingValueValidationObject>>
        where T : Enum
{
    /// <summary>
    /// Tries to read a decimal value for a setting at index 0. Returns <paramref name="defaultValue"/> on missing/invalid values.
    /// </summary>
    protected decimal GetValueOrDefault(IReadOnlyDictionary<(T, byte), SettingValueValidationObject>? settings, T setting, decimal defaultValue)
    {
        // Only the index-0 entry is read. A missing key, a null value or unit value, a non-string
        // value or unparsable text all fall back to the default.
        if (settings?.TryGetValue((setting, 0), out var settingValue) == true
            && settingValue?.UnitValue?.Value is string s
            && decimal.TryParse(s, out var val))
        {
            // decimal.TryParse uses the current culture, so text such as "1,5" parses differently
            // by locale.
            return val;
        }
        return defaultValue;
    }

    /// <summary>
    /// Tries to read an enum value for a setting at index 0. Returns <paramref name="defaultValue"/> on missing/invalid values.
    /// </summary>
    protected TEnum GetEnumValueOrDefault<TEnum>(IReadOnlyDictionary<(T, byte), SettingValueValidationObject>? settings, T setting, TEnum defaultValue) where TEnum : struct, Enum
    {
        // Enum.TryParse also accepts numeric text, so "99" succeeds even when no member has that
        // value.
        if (settings?.TryGetValue((setting, 0), out var settingValue) == true
            && settingValue?.UnitValue?.Value is string s
            && Enum.TryParse<TEnum>(s, out var val))
        {
            return val;
        }
        return defaultValue;
    }

    /// <summary>
    /// Tries to read a decimal value for a setting at a given index. Returns <paramref name="defaultValue"/> on missing/invalid values.
    /// </summary>
    protected decimal GetIndexedValueOrDefault(IReadOnlyDictionary<(T, byte), SettingValueValidationObject>? settings, T setting, byte index, decimal defaultValue)
    {
        // The index selects one of several entries for the same setting; the same fallback rules
        // as the index-0 form apply.
        if (settings?.TryGetValue((setting, index), out var settingValue) == true
            && settingValue?.UnitValue?.Value is string s
            && decimal.TryParse(s, out var val))
        {
            return val;
        }
        return defaultValue;
    }

    /// <summary>
    /// Tries to read an enum value for a setting at a given index. Returns <paramref name="defaultValue"/> on missing/invalid values.
    /// </summary>
    protected TEnum GetIndexedEnumValueOrDefault<TEnum>(IReadOnlyDictionary<(T, byte), SettingValueValidationObject>? settings, T setting, byte index, TEnum defaultValue) where TEnum : struct, Enum
    {
        // An indexed enum read with the same fallbacks as the index-0 form, including acceptance
        // of numeric text.
        if (settings?.TryGetValue((setting, index), out var settingValue) == true
            && settingValue?.UnitValue?.Value is string s
            && Enum.TryParse<TEnum>(s, out var val))
        {
            return val;
        }
        return defaultValue;
    }
}
