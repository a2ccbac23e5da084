using System;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;

namespace Galvinia.TraceNetCloud.Dalrevik.Attributes;

/// <summary>
/// Represents metadata for a unit describing in which category of measurement a particular unit belongs
/// </summary>
public class UnitTypeAttribute : Attribute
{
    /// <summary>
    /// A Unit Type being attributed
    /// </summary>
    public Galvinia.TraceNetCloud.Dalrevik.Enumerations.UnitType UnitType { get; }

    /// <summary>
    /// Puts a unit into one measurement category.
    /// </summary>
    public UnitTypeAttribute(UnitType unitType)
    {
        UnitType = unitType;
    }
}
