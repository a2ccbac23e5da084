using System.ComponentModel;
using System.Reflection;
using Galvinia.TraceNetCloud.Core.Exceptions;

namespace Galvinia.TraceNetCloud.Core.Extensions;

public static class StringExtensions
{
    public static string ReplaceCharAtIndex(this string input, char newChar, int index)
    {
        if (input == null)
        {
            throw new ArgumentNullException(nameof(input));
        }

        // Reached only for an empty string, where any index gives back just newChar.
        if (string.IsNullOrEmpty(input))
        {
            return newChar.ToString();
        }

        if (index < 0 || index >= input.Length)
        {
            throw new IndexOutOfRangeException($"Given index ({index}) is out of range for string with length ({input.Length}).");
        }

        var chars = input.ToCharArray();
        chars[index] = newChar;

        return new string(chars);
    }

    /// <summary>
    /// Returns only words that begin with a capital letter. For example, "myHTTPValue" gives "H",
    /// "T", "T", "P" and "Value", and the leading "my" is dropped.
    /// </summary>
    public static IEnumerable<string> SplitOnCapitals(this string text)
    {
        var singleCapitalWord = new System.Text.RegularExpressions.Regex(@"\p{Lu}\p{Ll}*");
        foreach (System.Text.RegularExpressions.Match match in singleCapitalWord.Matches(text))
        {
            yield return match.Value;
        }
    }

    public static string ToSentence(this string text)
    {
        if (string.IsNullOrWhiteSpace(text))
        {
            return "";
        }
        var stringBuilder = new System.Text.StringBuilder(text.Length * 2);
        stringBuilder.Append(text[0]);
        for (int i = 1; i < text.Length; i++)
        {
            // Inserts a space before an uppercase letter that starts a new word, so acronyms stay
            // together: "HTTPServer" becomes "HTTP Server".
            if (char.IsUpper(text[i]) && text[i - 1] != ' ' && (i + 1 == text.Length || char.IsLower(text[i + 1])))
            {
                stringBuilder.Append(' ');
            }

            stringBuilder.Append(text[i]);
        }
        return stringBuilder.ToString();
    }

    public static string RemoveChars(this string text, params char[] charsToRemove)
    {
        var charSet = charsToRemove.ToHashSet();

        var sb = new System.Text.StringBuilder(text.Length);
        foreach (var c in text.ToCharArray())
        {
            if (!charSet.Contains(c))
            {
                sb.Append(c);
            }
        }

        return sb.ToString();
    }

    /// <summary>
    /// Matches a field's Description attribute when it has one, otherwise the field name. A field
    /// with a Description cannot be matched by its name. Throws if T is not an enum.
    /// </summary>
    public static bool TryDescriptionToEnum<T>(this string description, out T result)
    {
        var enumType = typeof(T);
        
        if (!enumType.IsEnum)
        {
            throw new InvalidOperationException();
        }

        // GetFields also returns the instance value__ field, whose name can be matched when it has
        // no Description.
        foreach (FieldInfo field in enumType.GetFields())
        {
            if (Attribute.GetCustomAttribute(field,
                typeof(DescriptionAttribute)) is DescriptionAttribute attribute)
            {
                if (attribute.Description == description)
                {
                    result = (T?)field.GetValue(null);
                    return true;
                }
            }
            else
            {
                if (field.Name == description)
                {
                    result = (T?)field.GetValue(null);
                    return true;
                }
            }
        }

        result = default;
        return false;
    }

    public static string IfIsEmptyUse(this string value, string alternate)
    {
        return string.IsNullOrEmpty(value) ? alternate : value;
    }

    public static bool TryTrimEnd(this string value, string substringToRemove, out string result)
    {
        result = value;

        // Case-insensitive match, so "Report.PDF" with ".pdf" gives "Report".
        if (!value.EndsWith(substringToRemove, StringComparison.InvariantCultureIgnoreCase))
        {
            return false;
        }

        result = result.Substring(0, result.Length - substringToRemove.Length);

        return true;
    }

    public static bool IsBase64String(this string base64)
    {
        // A buffer as long as the input is always large enough, because decoded bytes never
        // outnumber the Base64 characters.
#if NETFRAMEWORK
        try
        {
            Convert.FromBase64String(base64);
            return true;
        }
        catch (FormatException)
        {
            return false;
        }
#else
        Span<byte> buffer = new Span<byte>(new byte[base64.Length]);
        return Convert.TryFromBase64String(base64, buffer, out _);
#endif
    }
    public static string ToJsonCamelCase(this string value)
    {
        return System.Text.Json.JsonNamingPolicy.CamelCase.ConvertName(value);
    }

    /// <summary>
    /// Filled lazily on first use; concurrent first calls may each build the set, and the result is
    /// the same either way.
    /// </summary>
    private static HashSet<char> _invalidFileNameChars;
    public static bool IsValidFilename(this string filename)
    {
        if (_invalidFileNameChars == null)
            _invalidFileNameChars = Path.GetInvalidFileNameChars().ToHashSet();

        return filename.All(c => !_invalidFileNameChars.Contains(c));
    }

    /// <summary>
    /// Converts a hexadecimal string representing an 8-character version number into a semantic version string (1.0.0.0).
    /// Assumes the hexadecimal string is in the format "0xXXYYZZRR", where:
    /// - XX is the major version,
    /// - YY is the minor version,
    /// - ZZ is the patch version,
    /// - RR is the reserved field.
    /// </summary>
    /// <param name="hexVersion">The hexadecimal version string.</param>
    /// <returns>A semantic version string.</returns>
    public static string HexToDecimalSemanticVersion(this string hexVersion)
    {
        // Check if the string starts with "0x"
        if (hexVersion.StartsWith("0x"))
        {
            string value = hexVersion;

            // Attempt to parse the remaining characters
            if (int.TryParse(value.Substring(2, value.Length - 2), System.Globalization.NumberStyles.HexNumber, null, out int decimalValue))
            {
                // Extract and convert each segment to its decimal string representation
                var segments = new List<string>();
                for (int i = 0; i < 4; i++)
                {
                    segments.Add(((decimalValue >> (24 - (i * 8))) & 0xFF).ToString());
                }

                // Combine to form the semantic version string
                return string.Join(".", segments);
            }
        }

        // Return the original string if parsing fails or doesn't meet the expected format
        return hexVersion;
    }

    public static bool IsNotNullOrEmpty(this string value) => !string.IsNullOrEmpty(value);
}
