/*
 * Lists which enum values a device type supports and turns a setting's metadata into selectable
 * options for that device. Both filters keep the enum values whose SupportsDevice check passes.
 * GetDeviceSettingOptions uses the runtime-Type filter for enum-typed settings and otherwise
 * echoes the metadata's free-text options.
 */
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;
using Galvinia.TraceNetCloud.Core.Extensions;
using Galvinia.TraceNetCloud.Dalrevik.Extensions;
using Galvinia.TraceNetCloud.Dalrevik.Model;

namespace Galvinia.TraceNetCloud.Dalrevik.Helper;

public static class SettingsHelper
{
    public static IEnumerable<TEnum> GetSupportedValuesForDevice<TEnum>(DeviceType deviceType)
        where TEnum : Enum
    {
        return Enum
            .GetValues(typeof(TEnum))
            .Cast<TEnum>()
            .Where(setting => setting.SupportsDevice(deviceType));
    }

    /// <summary>
    /// Applies the same filter to an enum known only at run time. Values come back boxed as Enum
    /// and are produced lazily as the caller enumerates.
    /// </summary>
    public static IEnumerable<Enum> GetSupportedValuesForDevice(Type enumType, DeviceType deviceType)
    {
        var values = Enum.GetValues(enumType).Cast<Enum>();

        foreach (var value in values)
            if (value.SupportsDevice(deviceType))
                yield return value;
    }

    public static IEnumerable<SettingOption> GetDeviceSettingOptions(DeviceType deviceType, Attributes.EmbryxSettingMetadataAttribute embryxSettingMetadata)
    {
        if (embryxSettingMetadata.IsReadOnly)
        {
            yield break;
        }

        // A null ValueType counts as non-enum, so such settings use the plain Options list, which
        // yields nothing when it is null.
        if (!(embryxSettingMetadata.ValueType?.IsEnum ?? false))
        {
            foreach (var value in embryxSettingMetadata?.Options ?? new List<string>())
                yield return new SettingOption { DisplayName = value, Value = value };
        }

        // Flags enums provide no value options here.
        else if (embryxSettingMetadata.ValueType!.IsFlagsEnum())
            yield break;

        else
        {
            var values = GetSupportedValuesForDevice(embryxSettingMetadata.ValueType, deviceType);
            foreach (var value in values)
            {
                // Hidden values are skipped. Missing value metadata is replaced by a default
                // attribute, so Description, DisplayOrder and Placeholder take that attribute's
                // defaults.
                if (value.HideFromUser())
                    continue;

                var meta = value.EmbryxEnumValueMetadata() ??
                           new Attributes.EmbryxEnumValueMetadataAttribute();

                var option = new SettingOption
                {
                    DisplayName = value.DisplayName(),
                    Description = meta.Description,
                    Value = value.ToString(),
                    DisplayOrder = meta.DisplayOrder,
                    Placeholder = meta.PlaceHolder
                };
                yield return option;
            }
        }
    }
}
