using System;

namespace Galvinia.TraceNetCloud.Dalrevik.Attributes;

/// <summary>
/// Represents metadata for a specific string value representing a Unit
/// </summary>
public class UnitStringAttribute : Attribute
{
    /// <summary>
    /// The string that appears in Embyrx messages that directly refers to a given unit
    /// </summary>
    public string EmbryxString { get; }

    /// <summary>
    /// An optional API / UI representation of a Unit string
    /// </summary>
    public string DisplayString { get; }

    /// <summary>
    /// Pairs the unit text used in gateway messages with the text shown through the API or UI.
    /// </summary>
    public UnitStringAttribute(string embryxString, string displayString)
    {
        EmbryxString = embryxString;
        DisplayString = displayString;
    }
}
