using System;
using Galvinia.TraceNetCloud.Core.Exceptions;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;
using Galvinia.TraceNetCloud.Dalrevik.Extensions;
using Galvinia.TraceNetCloud.Dalrevik.Model;

namespace Galvinia.TraceNetCloud.Query.Extensions;

/// <summary>
/// String helpers used to read values stored in the database.
/// </summary>
public static class StringExtensions
{
    /// <summary>
    /// Converts a UnitValue that is contained in a string value.  A null or empty string will be assumed to indicate an *unknown* value, using the string "NaN|".
    /// The raw string being formatted must include quotations or a comma in the string for proper formatting
    /// </summary>
    /// <param name="pipedValues">The piped UnitValue</param>
    /// <returns>A formatted UnitValue</returns>
    public static UnitValue UnitValueFromDbString(this string pipedValues)
    {
        // An empty or whitespace value becomes "NaN|", meaning an unknown value whose unit string
        // is empty.
        if (string.IsNullOrWhiteSpace(pipedValues))
            pipedValues = "NaN|";

        // The expected format is "value|unit", for example "12.5|3" or "12.5|" followed by a unit
        // string.
        var split = pipedValues.Split('|');

        // Any count of pipes other than exactly one throws, so "1|2|3" fails and so does a value
        // containing no pipe at all.
        if (split.Length != 2)
            throw new TraceNetCloudException($"Invalid UnitValue string: {pipedValues}");

        // Older swordfish database entries stored units as a numeric literal instead of a unit string.
        // We still need to support these legacy values for customers who have been in the field for many years
        var actualUnit = int.TryParse(split[1], out var unit)
            ? (Unit)unit
            : UnitExtensions.UnitFromEmbryxString(split[1]);

        // The value is kept as text, which allows "NaN" through unchanged.
        return new UnitValue(actualUnit, split[0]);
    }
}
