/*
 * Converts between Unit values and their display and Embryx strings using the UnitStringAttribute
 * on each member, and reads a member's UnitType attribute. Reverse lookups from text use two
 * dictionaries, filled on first use from every Unit member. Text that is not found maps to
 * Unit.None.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using Galvinia.TraceNetCloud.Dalrevik.Attributes;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;

namespace Galvinia.TraceNetCloud.Dalrevik.Extensions;

public static class UnitExtensions
{
    private static readonly ConcurrentDictionary<string, Unit> _displayNameLookup = new();
    private static readonly ConcurrentDictionary<string, Unit> _dalrevikNameLookup = new();

    private static bool _lookupsInitialized;

    public static UnitType UnitType(this Enum value)
    {
        var attribute = value.GetAttributeOfType<UnitTypeAttribute>();
        
        // Throws when the member has no attribute or its UnitType is not a defined member.
        // Combined or undefined values throw too, because no member attribute is found for them.
        if (attribute is null || !Enum.IsDefined(typeof(UnitType), attribute.UnitType))
            throw new Exception($"Invalid UnitType definition: {attribute}");

        return attribute.UnitType;
    }

    public static string DisplayString(this Unit unit)
    {
        var attribute = unit.GetAttributeOfType<UnitStringAttribute>();
        // Falls back to the member name when no UnitStringAttribute is present.
        return attribute is not null ? attribute.DisplayString : unit.ToString();
    }

    public static string ServerString(this Unit unit)
    {
        var attribute = unit.GetAttributeOfType<UnitStringAttribute>();
        return attribute is not null ? attribute.EmbryxString : unit.ToString();
    }

    public static Unit UnitFromDisplayString(this string unitDisplayName)
    {
        PopulateNameLookups();
        return _displayNameLookup.TryGetValue(unitDisplayName, out var value)
            ? value
            : Unit.None;
    }

    public static Unit UnitFromEmbryxString(this string dalrevikUnitString)
    {
        PopulateNameLookups();
        return _dalrevikNameLookup.TryGetValue(dalrevikUnitString, out var value)
            ? value
            : Unit.None;
    }

    private static void PopulateNameLookups()
    {
        // Every Unit member needs a UnitStringAttribute, because a missing one leaves info null
        // and the loop throws.
        if (_lookupsInitialized)
            return;

        foreach (var unit in Enum.GetValues(typeof(Unit)).Cast<Unit>())
        {
            var info = unit.GetAttributeOfType<UnitStringAttribute>();
            // TryAdd keeps the first member with a given string and ignores later ones. Keys use
            // the default case-sensitive comparer, so lookups must match the attribute text
            // exactly.
            _ = _displayNameLookup.TryAdd(info.DisplayString, unit);
            _ = _dalrevikNameLookup.TryAdd(info.EmbryxString, unit);
        }
        
        _lookupsInitialized = true;
    }
}
