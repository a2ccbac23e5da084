/*
 * True when type is T, derives from T or implements T.
 */
namespace Galvinia.TraceNetCloud.Core.Extensions;

public static class TypeExtensions
{
    public static bool IsTypeOf<T>(this Type type)
    {
        return typeof(T).IsAssignableFrom(type);
    }
}
