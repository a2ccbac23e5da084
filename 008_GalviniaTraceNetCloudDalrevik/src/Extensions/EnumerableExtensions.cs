using System;
using System.Collections.Generic;

namespace Galvinia.TraceNetCloud.Dalrevik.Extensions;

public static class EnumerableExtensions
{
    /// <summary>
    /// Runs the action on each element in order, as List&lt;T&gt;.ForEach does.
    /// </summary>
    public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
    {
        foreach (var item in source)
            action(item);
    }
}
