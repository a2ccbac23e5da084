#if NETFRAMEWORK
namespace Galvinia.TraceNetCloud.Core;

/// <summary>
/// Dictionary.TryAdd for the net48 build (the Windows Forms tools); .NET Core has it built in.
/// </summary>
internal static class DictionaryExtensions
{
    public static bool TryAdd<TKey, TValue>(this Dictionary<TKey, TValue> dictionary, TKey key, TValue value)
    {
        if (dictionary.ContainsKey(key))
            return false;

        dictionary.Add(key, value);
        return true;
    }
}
#endif
