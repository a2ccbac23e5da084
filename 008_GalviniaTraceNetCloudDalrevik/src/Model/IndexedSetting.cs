using System;

namespace Galvinia.TraceNetCloud.Dalrevik.Model;

/// <summary>
/// Represents a device setting that supports indexing for multiple instances of the same type.
/// This class encapsulates both the setting itself and its index position, allowing for tuple-like behavior.
/// Used primarily for device configurations where multiple sensors or channels of the same type exist.
/// </summary>
/// <typeparam name="T">An enumeration type that represents the available setting values.</typeparam>
public class IndexedSetting<T> where T : Enum
{
    /// <summary>
    /// Initializes a new instance of the IndexedSetting class from a tuple.
    /// </summary>
    /// <param name="settingWithIndex">A tuple containing the setting value and its index.</param>
    public IndexedSetting((T, byte) settingWithIndex)
    {
        // Setting and Index stay mutable after construction, so a held instance can change.
        Setting = settingWithIndex.Item1;
        Index = settingWithIndex.Item2;
    }

    /// <summary>
    /// Gets or sets the setting value.
    /// </summary>
    public T Setting { get; set; }

    /// <summary>
    /// Gets or sets the index or position of this setting in a collection of related settings.
    /// </summary>
    public byte Index { get; set; }

    /// <summary>
    /// Converts this IndexedSetting instance to a tuple representation.
    /// </summary>
    /// <returns>A tuple containing the setting value and its index.</returns>
    public (T Setting, byte Index) ToTuple() => (this.Setting, this.Index);

    /// <summary>
    /// Implicitly converts a setting value to an IndexedSetting with the default index of 0.
    /// </summary>
    /// <param name="value">The setting value to convert.</param>
    /// <returns>A new IndexedSetting instance containing the provided value with index 0.</returns>
    public static implicit operator IndexedSetting<T>(T value) => new IndexedSetting<T>((value, 0));
    
    /// <summary>
    /// Implicitly converts a tuple to an IndexedSetting instance.
    /// </summary>
    /// <param name="value">The tuple containing the setting value and its index.</param>
    /// <returns>A new IndexedSetting instance created from the provided tuple.</returns>
    public static implicit operator IndexedSetting<T>((T Setting, byte Index) value) => new IndexedSetting<T>(value);
    
    /// <summary>
    /// Implicitly converts an IndexedSetting instance to a tuple representation.
    /// </summary>
    /// <param name="value">The IndexedSetting instance to convert.</param>
    /// <returns>A tuple containing the setting value and its index.</returns>
    public static implicit operator (T Setting, byte Index)(IndexedSetting<T> value) => (value.Setting, value.Index);
}
