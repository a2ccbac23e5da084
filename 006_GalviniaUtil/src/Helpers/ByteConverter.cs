/*
 * Formats a numeric string as a size by dividing by 1024 up to five times, appending the
 * ByteSuffix for the step count; unparsable input comes back unchanged.
 */
namespace Galvinia.Util.Helpers;
public static class ByteConverter
{
    public static string ToByteSizeString(this string numberString)
    {
        var byteString = numberString;
        if (double.TryParse(numberString, out var number))
        {
            var i = 0;
            // The test is strictly greater than 1024. So "1536" becomes 1.5 with i = 1, while
            // "1024" stays at 1024.0 with i = 0.
            for (; number > 1024 && i < 5; number /= 1024, i++) { }
            byteString = $"{number:N1} {(ByteSuffix)i}";
        }
        return byteString;
    }
}
