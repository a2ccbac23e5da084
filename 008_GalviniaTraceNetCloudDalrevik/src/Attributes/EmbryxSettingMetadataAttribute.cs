/*
 * Describes how one device setting maps between Embryx message topics, configuration names and the
 * user interface, and converts its values in both directions. An instance is built by one of three
 * constructors; the legacy and parameterless ones both delegate to the primary one.
 * Object-initializer properties such as NameKey, MinDataLength and DataType can then overwrite
 * DisplayName, Description, Required, ValueType and Options. Incoming message values pass through
 * FromEmbryxMessageData to a normalized string. User-entered strings can be checked by
 * ValidateInput, and ToEmbryxMessageData converts them by ValueType through
 * InnerToEmbryxMessageData and wraps them with a timestamp. GetOptionsForType derives the choice
 * list from ValueType, so it has to run again whenever ValueType changes.
 */
using Newtonsoft.Json;
using ServiceStack;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Galvinia.TraceNetCloud.Core.Exceptions;
using Galvinia.TraceNetCloud.Core.Extensions;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;
using Galvinia.TraceNetCloud.Dalrevik.Extensions;
using Galvinia.TraceNetCloud.Dalrevik.Model;

namespace Galvinia.TraceNetCloud.Dalrevik.Attributes;

public class EmbryxSettingMetadataAttribute : Attribute
{
    /// <summary>
    /// Primary constructor: both other constructors delegate here, so every fallback below applies
    /// to them as well.
    /// </summary>
    public EmbryxSettingMetadataAttribute(string topicSubject, string topicProperty, string? configName = null, StringCasing configCasing = StringCasing.AllLower, string? displayName = null,
        int displayOrder = 1, string? description = null, SettingCategory category = SettingCategory.Other, SettingPermission permission = SettingPermission.ReadWrite,
        SettingLevel level = SettingLevel.Advanced, Type? valueType = null, bool isEmbryxSetting = true, bool displayInUserInterface = true, InheritFrom inheritFrom = InheritFrom.None,
        Type? inheritedType = null, int inheritedValue = -1, string? placeholderText = null, bool required = false, string? regExValidation = null, object? defaultValue = null, byte decimalPrecision = 0,
        Unit defaultUnit = Unit.Empty, int writeAdjustment = 0, int readAdjustment = 0, string? warningPrompt = null, bool refreshCommandingIndicator = false)
    {
        TopicSubject = topicSubject;
        TopicProperty = topicProperty;
        ConfigName = configName;
        ConfigCasing = configCasing;
        DisplayName = displayName;
        DisplayOrder = displayOrder;
        // If description is omitted and displayName is "Max Temp", Description also becomes "Max
        // Temp". NameKey later fills Description only while it is still null.
        Description = description ?? displayName;
        Category = category;
        Permission = permission;
        Level = level;
        // A null valueType falls back to string. The DataType setter applies the same fallback, so
        // ValueType is never null after construction.
        ValueType = valueType ?? typeof(string);
        IsEmbryxSetting = isEmbryxSetting;
        DisplayInUserInterface = displayInUserInterface;
        InheritFrom = inheritFrom;
        // Reads the already resolved ValueType, so it must stay after that assignment. With no
        // inheritedType, an int setting gets InheritedType int.
        InheritedType = inheritedType ?? ValueType;
        InheritedValue = inheritedValue;
        PlaceholderText = placeholderText;
        // GetOptionsForType reads ValueType, so this call has to follow the ValueType assignment.
        // Moved earlier, it would see null and leave Options null for every setting.
        Options = GetOptionsForType();
        Required = required;
        RegExValidation = regExValidation;
        DefaultValue = defaultValue;
        DecimalPrecision = decimalPrecision;
        DefaultUnit = defaultUnit;
        WriteAdjustment = writeAdjustment;
        ReadAdjustment = readAdjustment;
        WarningPrompt = warningPrompt;
        RefreshCommandingIndicator = refreshCommandingIndicator;
    }

    /// <summary>
    /// The same metadata under the parameter names of the older form (parent key = topic subject,
    /// delegate key = topic property, name = config name, friendly name = display name).
    /// </summary>
    public EmbryxSettingMetadataAttribute(SettingCategory category, string? parentKeyName = null, string? delegateKeyName = null, string? name = null,
        StringCasing casing = StringCasing.AllLower, string? friendlyName = null, int displayPosition = 1, string? unit = null,
        SettingPermission permission = SettingPermission.ReadWrite, SettingLevel level = SettingLevel.Advanced, Type? valueType = null,
        bool refreshCommandingIndicator = false, bool userDriven = true, string? validationPattern = null)
        : this(parentKeyName!, delegateKeyName!, name, casing, friendlyName, displayPosition, null, category, permission, level, valueType,
            regExValidation: validationPattern, defaultUnit: string.IsNullOrEmpty(unit) ? Unit.Empty : unit.UnitFromEmbryxString(),
            refreshCommandingIndicator: refreshCommandingIndicator)
    {
        // Only this legacy constructor changes UserDriven; the other two constructors keep its
        // initializer value of true.
        UserDriven = userDriven;
    }

    /// <summary>
    /// For the named-property form, e.g. [EmbryxSettingMetadata(NameKey = "Name", MinDataLength = 1)].
    /// </summary>
    public EmbryxSettingMetadataAttribute() : this(null!, null!)
    {
    }

    /// <summary>
    /// Object-initializer alias for DisplayName. The setter also seeds Description, but only when
    /// Description is still null; a value that is already there is kept.
    /// </summary>
    public string? NameKey
    {
        get => DisplayName;
        set
        {
            DisplayName = value;
            Description ??= value;
        }
    }

    public string? NameLocKey { get; set; }

    /// <summary>
    /// Writes Description directly and replaces whatever the constructor or NameKey put there.
    /// </summary>
    public string? DescriptionKey
    {
        get => Description;
        set => Description = value;
    }

    public string? DescriptionLocKey { get; set; }

    /// <summary>
    /// A minimum length above zero makes the setting required.
    /// </summary>
    public int MinDataLength
    {
        get => _minDataLength;
        set
        {
            _minDataLength = value;
            // Any positive length turns Required on, and zero or a negative length turns it off,
            // overriding the required constructor argument. For example, MinDataLength = 0 leaves
            // Required false.
            Required = value > 0;
        }
    }

    /// <summary>
    /// Backing store for MinDataLength; Required is derived from it only when the value is
    /// assigned.
    /// </summary>
    private int _minDataLength;

    public string? ValidationRegex
    {
        get => RegExValidation;
        set => RegExValidation = value;
    }

    public Type? DataType
    {
        get => ValueType;
        set
        {
            ValueType = value ?? typeof(string);
            // The constructor computed Options for the string default, which gives null.
            // Recomputing here lets DataType = typeof(bool) produce Yes and No.
            Options = GetOptionsForType();
        }
    }

    public string? NonPresetValue
    {
        get => PlaceholderText;
        set => PlaceholderText = value;
    }

    public bool RefreshCommandingIndicator { get; }

    public bool UserDriven { get; } = true;

    public string TopicSubject { get; }
    public string TopicProperty { get; }
    public string? ConfigName { get; }
    public StringCasing ConfigCasing { get; }
    public string? DisplayName { get; private set; }
    public int DisplayOrder { get; }
    public string? Description { get; private set; }

    /// <summary>
    /// Recomputed from Category on every read, via GetSettingCategoryDisplayName.
    /// </summary>
    public string CategoryName => GetSettingCategoryDisplayName(Category);

    public SettingCategory Category { get; }
    public SettingPermission Permission { get; }

    /// <summary>
    /// IsReadOnly needs Permission to equal CanRead exactly, while CanRead below tests the bit with
    /// HasFlag. A combined permission that contains CanRead is therefore readable but not
    /// read-only.
    /// </summary>
    public bool IsReadOnly => Permission == SettingPermission.CanRead;

    public bool CanRead => Permission.HasFlag(SettingPermission.CanRead);

    public SettingLevel Level { get; }

    /// <summary>
    /// The constructor default level is Advanced, so IsAdvanced is true unless another level is
    /// passed.
    /// </summary>
    public bool IsAdvanced => Level == SettingLevel.Advanced;

    public Type? ValueType { get; private set; }
    public string? PlaceholderText { get; private set; }

    public string? RegExValidation { get; private set; }

    public object? DefaultValue { get; }
    public byte DecimalPrecision { get; }

    public Unit DefaultUnit { get; }

    public int WriteAdjustment { get; }

    public int ReadAdjustment { get; }

    public string? WarningPrompt { get; }

    public bool Required { get; private set; }
    public bool IsEmbryxSetting { get; }

    public bool DisplayInUserInterface { get; }

    public InheritFrom InheritFrom { get; }

    public Type? InheritedType { get; }

    public int InheritedValue { get; }

    public IEnumerable<string>? Options { get; private set; }

    public static string GetSettingCategoryDisplayName(SettingCategory settingCategory)
    {
        // Uses the DescriptionAttribute text on the category member when there is one, otherwise
        // the member's identifier.
        return settingCategory.GetAttributeOfType<DescriptionAttribute>()?.Description ?? settingCategory.ToString();
    }

    public string GetDisplayName(Enum setting)
    {
        // A blank or whitespace DisplayName falls back to the member name, so DisplayName "  "
        // with setting Foo yields "Foo".
        return string.IsNullOrWhiteSpace(DisplayName) ? setting.ToString() : DisplayName;
    }

    /// <summary>
    /// Turns a raw value from an Embryx message into this setting's string form. Enums become
    /// member names, numbers become hex-converted or DecimalPrecision-formatted text, and anything
    /// else goes through ToString. Throws for null input, array types, unknown enum values and
    /// unparsable numbers.
    /// </summary>
    public string? FromEmbryxMessageData(object value)
    {
        if (value == null)
        {
            throw new ArgumentNullException(nameof(value), $"Null Value received for setting with type {ValueType!.Name}");
        }

        if (null == ValueType)
        {
            throw new NullReferenceException($"Value Type is not set for setting {DisplayName}");
        }

        if (ValueType.IsArray)
        {
            throw new NotSupportedException("Array types are not currently supported");
        }

        if (ValueType.IsEnum)
        {
            // All whitespace is stripped, so "In Progress" is matched as "InProgress".
            // Enum.TryParse also accepts numeric strings such as "42", and the IsDefined test
            // rejects numbers without a matching member, except for flags enums, where
            // combinations are valid.
            var cleanValue = Regex.Replace(value.ToString() ?? string.Empty, @"\s+", "");

            //first try simple parse
            if (Enum.TryParse(ValueType, cleanValue, true, out var parsed) && (ValueType.IsFlagsEnum() || Enum.IsDefined(ValueType, parsed!)))
            {
                // Returns the member name, so a numeric string for a defined value comes back as
                // that member's identifier.
                return parsed!.ToString();
            }

            //may be in embryx format so check atts
            foreach (var setting in Enum.GetValues(ValueType))
            {
                // Second pass: compares the input with each member's EmbryxData from
                // EmbryxEnumValueMetadataAttribute, ignoring case, to accept the Embryx spelling
                // of a value.
                var metadata = ((Enum)setting).GetAttributeOfType<EmbryxEnumValueMetadataAttribute>();
                if (metadata == null)
                {
                    break;
                }

                if (metadata.EmbryxData?.ToString()?.Equals(cleanValue, StringComparison.InvariantCultureIgnoreCase) == true)
                {
                    return setting.ToString();
                }
            }

            // Reached when neither the name parse nor the metadata comparison found a match.
            throw new TraceNetCloudException($"Invalid enum value: {value} is not part of {ValueType.Name}");
        }

        if (ValueType.IsNumericType())
        {
            var val = value.ToString() ?? string.Empty;
            // "0x1F" becomes "31", parsed as a long and returned without DecimalPrecision
            // formatting. The prefix test is case-sensitive, so "0X1F" goes on to decimal.TryParse
            // instead.
            if (val.StartsWith("0x"))
            {
                var hexValue = val[2..];
                var intValue = long.Parse(hexValue, NumberStyles.HexNumber);
                return intValue.ToString();
            }

            // Parsed with the current culture.
            if (!decimal.TryParse(val, out var result))
            {
                throw new ArgumentException($"Invalid numeric value given: {value}");
            }

            // Rounds or pads to DecimalPrecision places. With precision 2, "3.14159" gives "3.14"
            // and "5" gives "5.00"; with the default precision 0, "3.14159" gives "3".
            return result.ToString($"F{DecimalPrecision}");
        }

        return value.ToString();
    }

    /// <summary>
    /// Builds the object for an outgoing message: InnerToEmbryxMessageData types the string by
    /// ValueType, then the result is wrapped with a timestamp.
    /// </summary>
    public object ToEmbryxMessageData(string value, string unit)
    {
        var valueObj = InnerToEmbryxMessageData(value, ValueType!);

        // A non-empty unit argument takes precedence. Otherwise DefaultUnit is used, unless it is
        // zero, in which case the value is wrapped without any unit.
        if (!unit.IsNullOrEmpty())
        {
            valueObj = new EmbryxTimestampedUnitValue(valueObj, unit);
        }
        else
        {
            valueObj = DefaultUnit == 0 ? new EmbryxTimestampedValue(valueObj) : new EmbryxTimestampedUnitValue(valueObj, DefaultUnit.ServerString());
        }

        return valueObj;
    }

    /// <summary>
    /// Recursive conversion by type; strings, a null type and unlisted types return the input text
    /// unchanged.
    /// </summary>
    private static object InnerToEmbryxMessageData(string value, Type valueType)
    {
        if (null == valueType)
        {
            return value;
        }

        if (valueType.IsArray)
        {
            var innerType = valueType.GetElementType();
            if (null == innerType)
            {
                return value;
            }

            // "[1, 2, 3]" loses its brackets, is split on commas, each part is trimmed, and each
            // element goes through this method again with the element type.
            return value.Trim('[', ']').Split(",").Select(o => o.Trim()).Select(val => InnerToEmbryxMessageData(val, innerType)).ToArray();
        }

        if (valueType == typeof(string))
        {
            return value;
        }

        if (valueType.IsEnum)
        {
            // Parsing here is case-sensitive. A name that does not parse is sent camel-cased
            // instead of being rejected.
            return Enum.TryParse(valueType, value, out var parsed) ? ((Enum)parsed!).ToEmbryxValue() : value.ToCamelCase();
        }

        if (valueType.IsIntegerType())
        {
            // "0x1F" splits to "1F" and is read as hex, giving 31, while "42" parses with
            // NumberStyles.Any as 42. The result is a long whatever the setting's integer width.
            var num = long.Parse(value.Split("x").Last(), value.StartsWith("0x") ?
                NumberStyles.HexNumber : NumberStyles.Any);

            return num;
        }

        if (valueType.IsRealNumberType())
        {
            // Always rounded to one decimal place, so "2.37" becomes 2.4.
            return decimal.Round(decimal.Parse(value), 1);
        }

        if (valueType == typeof(TimeSpan))
        {
            // "1.02:03:04.5" becomes "0001:02:03:04.500": days padded to four digits, then hours,
            // minutes, seconds and milliseconds.
            return TimeSpan.Parse(value).ToString(@"dddd\:hh\:mm\:ss\.fff");
        }

        if (valueType == typeof(bool))
        {
            // "true" and "False" parse directly. Any other text is true only if it equals "yes"
            // ignoring case, which covers the Yes/No options from GetOptionsForType.
            return bool.TryParse(value, out var truthyValue) ? truthyValue : ("yes".Equals(value, StringComparison.InvariantCultureIgnoreCase));
        }

        return value;
    }

    /// <summary>
    /// Throws TraceNetCloudException when a non-empty value cannot stand for ValueType. Null, empty
    /// or whitespace-only input returns without checks, so Required is not enforced here, and types
    /// other than enums and numbers accept any text.
    /// </summary>
    public void ValidateInput(string? newValue)
    {
        newValue = newValue?.Trim();

        if (string.IsNullOrEmpty(newValue))
        {
            return;
        }

        if (ValueType!.IsEnum)
        {
            // Case-insensitive parse, but unlike FromEmbryxMessageData it keeps inner whitespace.
            // Undefined numbers are rejected except for flags enums.
            if (!Enum.TryParse(ValueType, newValue, true, out var parsed) || !ValueType.IsFlagsEnum() && !ValueType.IsEnumDefined(parsed!))
            {
                throw new TraceNetCloudException("Invalid enum value: " + newValue + " is not part of " + ValueType.Name);
            }
        }
        else if (ValueType.IsNumericType())
        {
            if (ValueType.IsIntegerType())
            {
                if (!long.TryParse(newValue, out var newLong))
                {
                    throw new TraceNetCloudException($"{newValue} is invalid for the setting {DisplayName}. Only whole numbers are allowed.");
                }

                // Bounds come from the type's public static MinValue and MaxValue fields via
                // reflection. For byte, "300" is above 255 and "-1" is below 0, so both throw.
                var min = long.Parse((ValueType.GetField("MinValue")?.GetValue(null) ?? long.MinValue).ToString() ?? long.MinValue.ToString(CultureInfo.InvariantCulture));
                var max = long.TryParse((ValueType.GetField("MaxValue")?.GetValue(null) ?? long.MinValue).ToString() ?? long.MaxValue.ToString(CultureInfo.InvariantCulture), out var parsedMax) ? parsedMax : long.MaxValue;

                if (newLong.CompareTo(min) < 0)
                {
                    throw new TraceNetCloudException($"{newValue} is invalid for the setting {DisplayName}. It must be Greater than or Equal to {min}.");
                }

                if (newLong.CompareTo(max) > 0)
                {
                    throw new TraceNetCloudException($"{newValue} is invalid for the setting {DisplayName}. It must be Less than or Equal to {max}.");
                }
            }

            if (ValueType.IsRealNumberType())
            {
                if (!decimal.TryParse(newValue, out var newDec))
                {
                    throw new TraceNetCloudException($"{newValue} is invalid for the setting {DisplayName}. Only numbers are allowed.");
                }

                // For double or float, the MinValue/MaxValue text, such as
                // 1.7976931348623157E+308, is outside decimal's range. TryParse then fails and the
                // decimal limits apply instead.
                var min = decimal.TryParse((ValueType.GetField("MinValue")?.GetValue(null) ?? decimal.MinValue).ToString() ?? decimal.MinValue.ToString(CultureInfo.InvariantCulture), NumberStyles.Float, CultureInfo.CurrentCulture, out var parsedMin) ? parsedMin : decimal.MinValue;
                var max = decimal.TryParse((ValueType.GetField("MaxValue")?.GetValue(null) ?? decimal.MinValue).ToString() ?? decimal.MaxValue.ToString(CultureInfo.InvariantCulture), NumberStyles.Float, CultureInfo.CurrentCulture, out var parsedMax) ? parsedMax : decimal.MaxValue;

                if (newDec.CompareTo(min) < 0)
                {
                    throw new TraceNetCloudException($"{newValue} is invalid for the setting {DisplayName}. It must be Greater than or Equal to {min}.");
                }

                if (newDec.CompareTo(max) > 0)
                {
                    throw new TraceNetCloudException($"{newValue} is invalid for the setting {DisplayName}. It must be Less than or Equal to {max}.");
                }
            }
        }
    }

    /// <summary>
    /// Enum settings offer their member names and bool settings offer Yes and No; all other types
    /// have no fixed options.
    /// </summary>
    private IEnumerable<string>? GetOptionsForType()
    {
        if (null == ValueType)
        {
            return null;
        }

        if (ValueType.IsEnum)
        {
            return Enum.GetNames(ValueType);
        }

        if (ValueType == typeof(bool))
        {
            return new List<string> { "Yes", "No" };
        }

        return null;
    }
}
