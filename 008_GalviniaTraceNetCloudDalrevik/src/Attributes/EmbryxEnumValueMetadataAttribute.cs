/*
 * Holds display, ordering, Embryx and alarm metadata for one enum value, set once in the
 * constructor and read back through get-only properties. DisplayName and Description have private
 * setters so NameKey and DescriptionKey can also set them as named attribute arguments. On both
 * paths a missing description falls back to the display name.
 */
using System;

namespace Galvinia.TraceNetCloud.Dalrevik.Attributes;

public class EmbryxEnumValueMetadataAttribute : Attribute
{
    public string DisplayName { get; private set; }
    public string Description { get; private set; }
    public object Value { get; }
    public int DisplayOrder { get; }
    public string PlaceHolder { get; }
    public string EmbryxString { get; }
    public object EmbryxData { get; }
    public string LowerCase { get; }
    public string ShortValue { get; }
    public bool IsEnabled { get; }
    public int AlarmPriorityLevel { get; }
    public string LocalizationCode { get; }

    /// <summary>
    /// Named-property form of the display name; the description follows it unless set.
    /// </summary>
    public string NameKey
    {
        get => DisplayName;
        set
        {
            DisplayName = value;
            // Fills Description only while it is still null, so a description already given is
            // kept; NameKey = "A" with no description gives Description "A".
            Description ??= value;
        }
    }

    public string DescriptionKey
    {
        get => Description;
        set => Description = value;
    }

    public EmbryxEnumValueMetadataAttribute
    (
        string displayName = null, 
        string description = null, 
        object value = null, 
        int displayOrder = 0, 
        string placeholder = null, 
        string jsonName = null, 
        object dalrevikData = null,
        string lowerCase = null,
        string shortValue = null,
        bool isEnabled = false,
        int alarmPriorityLevel = 0,
        string LocalizationCode = null
    )
    {
        DisplayName = displayName;
        Description = description ?? displayName;
        Value = value;
        DisplayOrder = displayOrder;
        PlaceHolder = placeholder;
        // The jsonName argument becomes the EmbryxString property.
        EmbryxString = jsonName;
        // Stored as object, so any constant attribute argument fits, whatever its type.
        EmbryxData = dalrevikData;
        LowerCase = lowerCase;
        ShortValue = shortValue;
        IsEnabled = isEnabled;
        AlarmPriorityLevel = alarmPriorityLevel;
        // The parameter LocalizationCode has the same name as the property, so the this. prefix is
        // needed to assign the property rather than the parameter to itself.
        this.LocalizationCode = LocalizationCode;
    }
}
