/*
 * One const double, so its value is compiled into callers.
 */
namespace Galvinia.TraceNetCloud.Core.Constants;

public static class ReadingConstants
{
    public const double ReadingIgnoreValue = 1145;
}
