/*
 * Attribute placed on reading enum members that holds display metadata, a value type and a numeric
 * range, and converts values between incoming message data and display text. FromEmbryxMessageData
 * turns a raw value into a double: a parsed enum member cast to byte, or a number rounded to one
 * decimal. FromReading does the reverse, returning an enum member's display name or the number
 * formatted with one decimal. Both methods throw TraceNetCloudException for values they cannot
 * map.
 */
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Readings;
using Galvinia.TraceNetCloud.Dalrevik.Interfaces;
using System;
using Galvinia.TraceNetCloud.Core.Exceptions;
using Galvinia.TraceNetCloud.Core.Extensions;


namespace Galvinia.TraceNetCloud.Dalrevik.Attributes;

public class EmbryxReadingMetadataAttribute : Attribute, IDefineValueBoundaries
{
    /// <summary>
    /// The range defaults span the whole double range with both ends inclusive, so a reading with
    /// no explicit bounds is unbounded. EnumExtensions.ReadingBoundaries returns the same values
    /// when the attribute is missing.
    /// </summary>
    public EmbryxReadingMetadataAttribute
    (
        string topicSubject,
        string displayName = null,
        int displayOrder = 1,
        ReadingCategory category = ReadingCategory.Other,
        Type valueType = null,
        bool displayInUserInterface = true,
        double RangeMinimum = double.MinValue, 
        bool minValueInclusive = true, 
        double RangeMaximum = double.MaxValue, 
        bool maxValueInclusive = true
    )
    {
        TopicSubject = topicSubject;
        DisplayName = displayName;
        DisplayOrder = displayOrder;
        Category = category;
        ValueType = valueType;
        DisplayInUserInterface = displayInUserInterface;
        MinValue = RangeMinimum;
        MinValueInclusive = minValueInclusive;
        MaxValue = RangeMaximum;
        MaxValueInclusive = maxValueInclusive;
    }
    
    public string TopicSubject { get; }
    public string DisplayName { get; }
    public int DisplayOrder { get; }
    public ReadingCategory Category { get; }
    public Type ValueType { get; }
    public bool DisplayInUserInterface { get; }
    public double MinValue { get; }
    public bool MinValueInclusive { get; }
    public double MaxValue { get; }
    public bool MaxValueInclusive { get; }

    
    
    public string CategoryName => GetReadingCategoryDisplayName(Category);
    
    /// <summary>
    /// Uses the category's Description attribute when it has one, otherwise the enum member name.
    /// </summary>
    public static string GetReadingCategoryDisplayName(ReadingCategory settingCategory)
    {
        return settingCategory.GetAttributeOfType<System.ComponentModel.DescriptionAttribute>()?.Description ?? settingCategory.ToString();
    }

    /// <summary>
    /// An empty or whitespace DisplayName falls back to the name of the enum member passed in.
    /// </summary>
    public string GetDisplayName(Enum setting)
    {
        return !string.IsNullOrWhiteSpace(DisplayName) ? DisplayName : setting.ToString();
    }

    public double FromEmbryxMessageData(object value)
    {
        if (value == null) throw new ArgumentNullException(nameof(value), "Null Value received for setting with type " + ValueType.Name);
        
        // For enum types the text is parsed case-insensitively, so either a member name or a
        // number is accepted. A non-flags enum must then match a defined member, while a flags
        // enum accepts any combination. For numeric types the text is parsed with the current
        // culture, and "12.34" becomes 12.3.
        var validEnums = ValueType.IsEnum;
        return validEnums
            ? Enum.TryParse(ValueType, value.ToString(), true, out var data) && (ValueType.IsFlagsEnum() || Enum.IsDefined(ValueType, data))
                ? (byte)data
                : throw new TraceNetCloudException($"Invalid enum value: {value} is not part of {ValueType.Name}")
            : double.TryParse(value.ToString(), out var numericValue)
                ? Math.Round(numericValue,1)
                : throw new TraceNetCloudException($"Invalid value: {value} is not supported");
    }

    public string FromReading(double value)
    {
        // A whole double such as 3 prints as "3" and parses as member 3. A fractional value such
        // as 2.5 fails to parse and throws. Non-enum values get one decimal, so 7 becomes "7.0"
        // with the current culture's separator.
        return ValueType.IsEnum
            ? Enum.TryParse(ValueType, value.ToString(), true, out var data) && (ValueType.IsFlagsEnum() || Enum.IsDefined(ValueType, data))
                ? Dalrevik.Extensions.EnumExtensions.DisplayName((Enum)data)
                : throw new TraceNetCloudException($"Invalid enum value: {value} is not part of {ValueType.Name}")
            : value.ToString("f1");
    }
}
