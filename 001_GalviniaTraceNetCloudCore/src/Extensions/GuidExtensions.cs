/*
 * Reports whether a Guid value equals Guid.Empty, as an extension method.
 */
namespace Galvinia.TraceNetCloud.Core.Extensions;

public static class GuidExtensions
{
    public static bool IsEmpty(this Guid value)
    {
        return value == Guid.Empty;
    }
}
