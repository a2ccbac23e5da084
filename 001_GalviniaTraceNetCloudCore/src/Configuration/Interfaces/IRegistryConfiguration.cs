/*
 * Keyed data read and write; TrySetData returns a success flag and any exception.
 */
namespace Galvinia.TraceNetCloud.Core.Configuration.Interfaces;

public interface IRegistryConfiguration
{
    object? GetData(string key, string value);

    bool TrySetData(string key, string value, object data, out Exception? exception);
}
