using System;

namespace Galvinia.TraceNetCloud.Dalrevik.Attributes;

/// <summary>
/// Metadata for a single enum member, used for display and wire forms.
/// </summary>
public class DalrevikEnumValueMetadataAttribute : Attribute
{
    public string DisplayName { get; }
    public string Description { get; }
    public object Value { get; }
    public int DisplayOrder { get; }
    public string PlaceHolder { get; }
    public string DalrevikString { get; }
    public object DalrevikData { get; }

    public DalrevikEnumValueMetadataAttribute
    (
        string displayName = null, 
        string description = null, 
        object value = null, 
        int displayOrder = 0, 
        string placeholder = null, 
        string dalrevikForm = null, 
        object dalrevikData = null
    )
    {
        DisplayName = displayName;
        // Description falls back to the display name when not given.
        Description = description ?? displayName;
        Value = value;
        DisplayOrder = displayOrder;
        PlaceHolder = placeholder;
        // The dalrevikForm argument becomes the DalrevikString property.
        DalrevikString = dalrevikForm;
        DalrevikData = dalrevikData;
    }
}
