/*
 * Lookup helpers that report a predicate match through a bool and an out value instead of throwing
 * on no match; both reject a null source or predicate.
 */
namespace Galvinia.TraceNetCloud.Core.Extensions;

public static class EnumerableExtensions
{
    public static bool TryGetSingle<TSource>(this IEnumerable<TSource> source, Func<TSource, bool> predicate,
        out TSource? match)
    {
        if (source is null) throw new ArgumentNullException(nameof(source));
        if (predicate is null) throw new ArgumentNullException(nameof(predicate));

        match = default;
        bool found = false;
        // Scans the whole sequence. One match returns true with that element, none returns false
        // with match set to default, and a second match throws before match is overwritten.
        foreach (var element in source)
        {
            if (predicate(element))
            {
                if (found)
                {
                    throw new InvalidOperationException("More than one match was found.");
                }

                match = element;
                found = true;
            }
        }
        return found;
    }

    public static bool TryGetFirst<TSource>(this IEnumerable<TSource> source, Func<TSource, bool> predicate,
        out TSource? match)
    {
        if (source is null) throw new ArgumentNullException(nameof(source));
        if (predicate is null) throw new ArgumentNullException(nameof(predicate));

        // Stops at the first match, so later elements are never read.
        foreach (var element in source)
        {
            if (predicate(element))
            {
                match = element;
                return true;
            }
        }

        match = default;
        return false;
    }
}
