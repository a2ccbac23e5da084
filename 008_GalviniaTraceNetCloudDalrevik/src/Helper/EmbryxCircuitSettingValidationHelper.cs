/*
 * Checks and normalises raw setting strings for circuit settings, using the metadata each setting
 * enum value carries. CheckCircuitSettingValueType asks the metadata to validate the input and
 * turns any exception into false. GetCorrectedSettingValueString reparses the text by the
 * metadata's value type and returns a canonical string, or throws TraceNetCloudException.
 */
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;
using Galvinia.TraceNetCloud.Core.Exceptions;
using Galvinia.TraceNetCloud.Dalrevik.Extensions;

namespace Galvinia.TraceNetCloud.Dalrevik.Helper;

public static class EmbryxCircuitSettingValidationHelper
{
    public static bool CheckCircuitSettingValueType(EmbryxCircuitSetting settingType, string settingValue)
    {
        try
        {
            var embryxSetting = settingType.EmbryxSettingMetadata();
            // Any exception, from the metadata lookup or from validation, is caught below, so
            // callers only ever see true or false.
            embryxSetting.ValidateInput(settingValue);
            return true;
        }
        catch (Exception)
        {
            return false;
        }
    }

    public static string GetCorrectedSettingValueString(EmbryxCircuitSetting settingType, string settingValue)
    {
        var embryxSetting = settingType.EmbryxSettingMetadata();
        if (embryxSetting.ValueType == typeof(uint))
        {
            // Trailing zero decimals are stripped first, so "12.00" parses as 12, while "12.5"
            // still fails and throws.
            if (!uint.TryParse(TrimTrailingDecimalZeros(settingValue), out var numValue))
            {
                throw new TraceNetCloudException($"Valid Integer value (without decimal places) in the range [{uint.MinValue}, {uint.MaxValue}] required for {embryxSetting.DisplayName}, but the following was supplied: {settingValue}");
            }

            return numValue.ToString();
        }

        if (embryxSetting.ValueType == typeof(int))
        {
            if (!int.TryParse(TrimTrailingDecimalZeros(settingValue), out var numValue))
            {
                throw new TraceNetCloudException($"Valid Integer value (without decimal places) in the range [{int.MinValue}, {int.MaxValue}] required for {embryxSetting.DisplayName}, but the following was supplied: {settingValue}");
            }

            return numValue.ToString();
        }

        if (embryxSetting.ValueType == typeof(decimal))
        {
            if (!decimal.TryParse(settingValue, out var numValue))
            {
                throw new TraceNetCloudException($"Valid Numeric value in the range [{decimal.MinValue}, {decimal.MaxValue}] required for {embryxSetting.DisplayName}, but the following was supplied: {settingValue}");
            }
            // F2 always gives two decimal places, so "3" becomes "3.00" and "3.14159" is rounded
            // to "3.14".
            return numValue.ToString("F2");
        }
        return settingValue;
    }

    private static string TrimTrailingDecimalZeros(string value)
    {
        // Only strips when a dot is present, so "100" keeps its zeros, while "100.0" becomes
        // "100." and then "100".
        return value.Contains('.') ? value.TrimEnd('0').TrimEnd('.') : value;
    }
}
