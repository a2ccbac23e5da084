using System;

namespace Galvinia.TraceNetCloud.Dalrevik.Extensions;

/// <summary>
/// Reads an attribute from the enum member whose name matches ToString.
/// </summary>
public static class ObjectExtensions
{
    public static T GetAttributeOfType<T>(this object enumVal) where T : Attribute
    {
        // A flags combination or an undefined value has no matching member, so the lookup returns
        // null.
        var memInfo = enumVal.GetType().GetMember(enumVal.ToString() ?? string.Empty);
        if (memInfo.Length == 0)
        {
            return null;
        }
        // Only the first attribute of the type is used; inherited attributes are not searched.
        var attributes = memInfo[0].GetCustomAttributes(typeof(T), false);
        return attributes.Length == 0
            ? null
            : (T)attributes[0];
    }

    /// <summary>
    /// Passes the value to func and returns its result, so a conversion can be chained.
    /// </summary>
    public static R Let<T, R>(this T value, Func<T, R> func) => func(value);
}
