/*
 * Extension methods on Enum that read attributes attached to enum members and turn them into
 * metadata: permissions, display names and order, device support, reading bounds, setting ranges
 * and the value sent to Embryx. Every attribute lookup goes through GetAttributeOfType, which
 * reflects on the member named by the value's ToString. A combined flags value or an undefined
 * number therefore finds no attribute, and the method falls back to its default. Most methods
 * return a default instead of throwing when the value is null.
 */
using System;
using Galvinia.TraceNetCloud.Dalrevik.Attributes;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Readings;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;
using Galvinia.TraceNetCloud.Core.Extensions;
using Galvinia.TraceNetCloud.Core.ValueObjects;
using System.Collections.Generic;
using System.Linq;
using ServiceStack;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings.ValueRanges.Dictionaries;

namespace Galvinia.TraceNetCloud.Dalrevik.Extensions;

public static class EnumExtensions
{
    public static EmbryxSettingMetadataAttribute EmbryxSettingMetadata(this Enum value)
    {
        return value?.GetAttributeOfType<EmbryxSettingMetadataAttribute>();
    }

    public static EmbryxReadingMetadataAttribute EmbryxReadingMetadata(this Enum value)
    {
        return value?.GetAttributeOfType<EmbryxReadingMetadataAttribute>();
    }

    public static EmbryxEnumValueMetadataAttribute EmbryxEnumValueMetadata(this Enum value)
    {
        return value?.GetAttributeOfType<EmbryxEnumValueMetadataAttribute>();
    }

    public static UnitStringAttribute UnitString(this Enum value)
    {
        return value?.GetAttributeOfType<UnitStringAttribute>();
    }

    public static ControllerPropertiesAttribute ControllerProperties(this Enum value)
    {
        return value?.GetAttributeOfType<ControllerPropertiesAttribute>();
    }

    public static bool IsReadOnly(this Enum value)
    {
        // Uses exact equality, so a permission of read plus write is not read-only. A member with
        // no setting metadata is not read-only either.
        return value?.EmbryxSettingMetadata()?.Permission == SettingPermission.CanRead;
    }

    public static bool CanWrite(this Enum value)
    {
        // Uses HasFlag, so any permission that includes write counts. Missing metadata gives
        // false.
        return value?.EmbryxSettingMetadata()?.Permission.HasFlag(SettingPermission.CanWrite) == true;
    }

    public static bool IsAdvanced(this Enum value)
    {
        return value != null && value.EmbryxSettingMetadata()?.Level == SettingLevel.Advanced;
    }

    public static bool IsEmbryxSetting(this Enum value)
    {
        return value?.EmbryxSettingMetadata()?.IsEmbryxSetting == true;
    }

    public static int DisplayOrder(this Enum value)
    {
        return value?.EmbryxSettingMetadata()?.DisplayOrder ?? 1;
    }

    public static bool DisplayToUser(this Enum value)
    {
        // With no setting metadata, the fallback checks DisplayOrder. DisplayOrder then returns 1,
        // so the member is shown.
        return (value?.EmbryxSettingMetadata()?.DisplayInUserInterface) ?? (value.DisplayOrder() >= 0);
    }

    public static string SettingCategory(this Enum value)
    {
        return value?.EmbryxSettingMetadata()?.Category.ToString();
    }

    public static string DisplayName(this Enum value)
    {
        // Tries setting metadata, then reading metadata, then enum-value metadata, then a unit
        // string, and finally the member name. The first two sources already fall back to the
        // member name when their DisplayName is blank. Later sources are therefore reached only
        // when those attributes are absent.
        return value?.EmbryxSettingMetadata()?.GetDisplayName(value) ??
               value?.EmbryxReadingMetadata()?.GetDisplayName(value) ??
               value?.EmbryxEnumValueMetadata()?.DisplayName ??
               value?.UnitString()?.DisplayString ??
               value?.ToString();
    }

    public static bool SupportsDevice(this Enum value, DeviceType type)
    {
        DeviceCompatibilityAttribute supportedTypes = value.GetAttributeOfType<DeviceCompatibilityAttribute>();

        // A member without the attribute supports every device. HasFlag means a combined type
        // argument matches only if all of its bits are set, and DeviceType.None always matches.
        return supportedTypes is null || supportedTypes.Devices.HasFlag(type);
    }

    public static (double Min, bool MinInclusive, double Max, bool MaxInclusive) ReadingBoundaries(this Enum value)
    {
        EmbryxReadingMetadataAttribute boundaries = value.GetAttributeOfType<EmbryxReadingMetadataAttribute>();
        return (
            Min: boundaries?.MinValue ?? double.MinValue, 
            MinInclusive: boundaries?.MinValueInclusive ?? true, 
            Max: boundaries?.MaxValue ?? double.MaxValue, 
            MaxInclusive: boundaries?.MaxValueInclusive ?? true
            );
    }

    public static DeviceType ToDeviceType(this Enum nodeType)
    {
        // Converts by name, so it works only where the member's name equals a DeviceType name. An
        // undefined value prints as a number, and TryParse accepts that number as a DeviceType.
        if (Enum.TryParse<DeviceType>(nodeType.ToString(), out DeviceType nodeInfoType))
            return nodeInfoType;

        throw new NotSupportedException($"{nodeType} not a supported Device Type");
    }

    public static ValueRange GetSettingRange(this Enum value, DeviceType deviceType)
    {
        ValueRangesAttribute attribute = value?.GetAttributeOfType<ValueRangesAttribute>();
        if (attribute is null)
        {
            return ValueRange.Empty;
        }

        // Access the dictionary dynamically
        var dictionaryName = attribute.ValueRangeDictionary.ToString();
        var dictionaryField = typeof(SettingValueRanges).GetField(dictionaryName);

        if (dictionaryField?.GetValue(null) is not Dictionary<DeviceType, ValueRange> dictionary)
        {
            return ValueRange.Empty;
        }

        // An exact key wins first, so TCM2 in ControlSoftStartValueRanges returns its own entry.
        if (dictionary.TryGetValue(deviceType, out var valueRange))
        {
            return valueRange;
        }

        // Otherwise, a key whose flags contain the requested type is used. Single throws
        // InvalidOperationException if two or more keys contain it.
        var keys = dictionary.Keys.Where(key => key.HasFlag(deviceType)).ToList();
        if (!keys.Any())
        {
            return ValueRange.Empty;
        }

        return dictionary[keys.Single()];
    }

    public static object DefaultValue(this Enum value)
    {
        return value?.EmbryxSettingMetadata()?.DefaultValue;
    }

    public static string ToEmbryxString(this Enum value)
    {
        return value?.EmbryxEnumValueMetadata()?.EmbryxString ?? value?.ToString()?.ToCamelCase();
    }

    public static object ToEmbryxValue(this Enum value)
    {
        // Flags enums are sent as their integer value, so a combination of bits goes out as a
        // single number.
        if (value.GetType().IsFlagsEnum())
        {
            return Convert.ToInt32(value);
        }

        var attribute = value?.EmbryxEnumValueMetadata();
        // Other enums prefer EmbryxData, then EmbryxString, then ToEmbryxString, which finally
        // camel-cases the member name.
        return attribute?.EmbryxData ?? attribute?.EmbryxString ?? value.ToEmbryxString();
    }

    public static bool HideFromUser(this Enum value)
    {
        var attribute = value?.GetAttributeOfType<HideInUISelectionAttribute>();
        return attribute is not null;
    }

    public static bool IsLocalAlarm(this Enum value)
    {
        var attribute = value?.GetAttributeOfType<LocalAlarmAttribute>();
        return attribute != null;
    }
}
