namespace Galvinia.TraceNetCloud.Core.Utilities;

public static class StringEx
{
    /// <summary>
    /// Joins the parts that are not null or empty, so a missing level leaves no empty segment.
    /// </summary>
    public static string Join(string separator, params string?[] values)
    {
        return string.Join(separator, values.Where(v => !string.IsNullOrEmpty(v)));
    }

    public static string RemoveNewlines(this string value)
    {
        return value.Replace("\r", string.Empty).Replace("\n", string.Empty);
    }

    public static string RemoveNewlinesAndTrim(this string value)
    {
        return value.RemoveNewlines().Trim();
    }
}
