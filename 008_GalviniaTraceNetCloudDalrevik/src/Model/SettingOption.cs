namespace Galvinia.TraceNetCloud.Dalrevik.Model;

/// <summary>
/// Represents an selectable option for a device setting, including metadata such as
/// display name, description, sort order, and UI placeholder text.
/// </summary>
public class SettingOption
{
    /// <summary>
    /// The setting dispaly name to show in the selctable list.
    /// </summary>
    public string DisplayName { get; set; }

    /// <summary>
    /// The setting description to show in the selectable list.
    /// </summary>
    public string Description { get; set; }

    /// <summary>
    /// The value for the setting (if distict from the display name).
    /// </summary>
    public object Value { get; set; }

    /// <summary>
    /// the display order for the setting in the selection list.
    /// </summary>
    public int DisplayOrder { get; set; }

    /// <summary>
    /// The display placeholder text above the selection box.
    /// </summary>
    public string? Placeholder { get; set; }

    /// <summary>
    /// A flag to promote the device setting to the UX interface.
    /// </summary>
    public bool IsPromotedToUser { get; set; }

    /// <summary>
    /// Override of the toString method for the setting option.
    /// </summary>
    /// <returns>
    /// A string representaation of the setting.
    /// </returns>
    public override string ToString() => DisplayName ?? Value.ToString();
}
