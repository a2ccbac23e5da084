/*
 * Base for class-based enumerations, whose values are public static fields that each carry an Id
 * and a Name. Equality and ordering go by Id within one runtime type, and ToString returns the
 * Name.
 */
using System.Reflection;

namespace Galvinia.TraceNetCloud.Core.Enumerations;

public abstract class EnumerationBase : IComparable
{
    public string Name { get; private set; }
    public int Id { get; private set; }

    protected EnumerationBase(int id, string name)
    {
        (Id, Name) = (id, name);
    }

    // Other utility methods
    public override string ToString() => Name;

    /// <summary>
    /// Every public static field declared on T must hold a T, or Cast throws; fields inherited from
    /// base classes are not included.
    /// </summary>
    public static IEnumerable<T> GetAll<T>() where T : EnumerationBase =>
        typeof(T).GetFields(BindingFlags.Public | BindingFlags.Static | BindingFlags.DeclaredOnly)
                .Select(f => f.GetValue(null))
                .Cast<T>();

    public override bool Equals(object? obj)
    {
        if (obj is not EnumerationBase other)
            return false;

        // A value never equals a sibling or base-class value with the same Id, because the runtime
        // types must match.
        var typeMatches = GetType().Equals(obj.GetType());
        var valueMatches = Id.Equals(other.Id);

        return typeMatches && valueMatches;
    }

    protected bool Equals(EnumerationBase other)
    {
        return Name == other.Name && Id == other.Id;
    }

    public override int GetHashCode() => HashCode.Combine(Name, Id);

    public int CompareTo(object? other) => Id.CompareTo(((EnumerationBase)other!).Id);
}
