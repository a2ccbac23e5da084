/*
 * String helpers for unit text, casing and device addresses. ToDisplayUnit and ToEmbryxUnit share
 * one replacement list and walk it in opposite directions. If the whole string matches an entry,
 * the mapped text is returned at once; otherwise each pair is substituted inside the string in
 * list order. GetParentExternalId parses an address with EmbryxId and returns its parent id.
 */
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;
using System;
using System.Collections.Generic;
using ServiceStack;
using Galvinia.TraceNetCloud.Dalrevik.Model;

namespace Galvinia.TraceNetCloud.Dalrevik.Extensions;

public static class StringExtensions
{
    /// <summary>
    /// Pairs are applied in sequence, so an earlier substitution changes what later pairs see.
    /// </summary>
    private static readonly IEnumerable<KeyValuePair<string, string>> _replacements = new List<KeyValuePair<string, string>>
    {
        new("deg", "°"),
        new("percent", "%"),
        new("none", "")
    };

    public static string ToDisplayUnit(this string val)
    {
        var retVal = val;
        if (!string.IsNullOrWhiteSpace(retVal))
        {
            foreach ((string search, string replace) in _replacements)
            {
                // The whole-string check ignores case, but Replace is case-sensitive. "PERCENT"
                // therefore returns "%", while "Percent/s" stays unchanged. "degC" has no whole
                // match, so "deg" is replaced and the result is "°C".
                if (search.Equals(retVal, StringComparison.InvariantCultureIgnoreCase))
                {
                    return replace;
                }

                if (!string.IsNullOrEmpty(search))
                {
                    retVal = retVal.Replace(search, replace);
                }
            }
        }

        return retVal;

    }

    public static string ToEmbryxUnit(this string val)
    {
        var retVal = val;
        if (!string.IsNullOrWhiteSpace(retVal))
        {
            // Here each pair is read in reverse: the symbol is searched for and the word restored.
            // "°F" becomes "degF", and "%" alone returns "percent". The "none" pair has an empty
            // search text in this direction, so it is never substituted.
            foreach ((string replace, string search) in _replacements)
            {
                if (search.Equals(retVal, StringComparison.InvariantCultureIgnoreCase))
                {
                    return replace;
                }

                if (!string.IsNullOrEmpty(search))
                {
                    retVal = retVal.Replace(search, replace);
                }
            }
        }

        return retVal;
    }

    /// <summary>
    /// Ignore returns the input unchanged. AllLower and AllUpper use the current culture.
    /// </summary>
    public static string AsCasing(this string val, StringCasing casing) => casing switch
    {
        StringCasing.Ignore => val,
        StringCasing.AllLower => val.ToLower(),
        StringCasing.AllUpper => val.ToUpper(),
        StringCasing.Camel => val.ToCamelCase(),
        StringCasing.Pascal => val.ToPascalCase(),
        StringCasing.LowerSnake => throw new NotImplementedException(),
        StringCasing.UpperSnake => throw new NotImplementedException(),
        _ => throw new ArgumentOutOfRangeException(nameof(casing), casing, null)
    };

    /// <summary>
    /// Any address that EmbryxId rejects yields null instead of an exception.
    /// </summary>
    public static string GetParentExternalId(this string deviceAddress)
    {
        try
        {
            var dalrevikId = new EmbryxId(deviceAddress);
            return dalrevikId.ParentExternalId;
        }
        catch
        {
            return null;
        }
    }
}
