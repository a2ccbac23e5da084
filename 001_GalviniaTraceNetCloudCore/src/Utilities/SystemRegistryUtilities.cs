using Microsoft.Win32;
using Newtonsoft.Json;

namespace Galvinia.TraceNetCloud.Core.Utilities;

/// <summary>
/// Reads and writes values under HKEY_LOCAL_MACHINE. The registry exists only on Windows; elsewhere
/// reads give null and writes fail with the exception.
/// </summary>
public static class SystemRegistryUtilities
{
    public static object? Read(string key, string value)
    {
        try
        {
            using var registryKey = Registry.LocalMachine.OpenSubKey(key);
            return registryKey?.GetValue(value);
        }
        catch
        {
            return null;
        }
    }

    public static bool TryWrite(string key, string value, object? data, out Exception? exception)
    {
        exception = null;
        try
        {
            using var registryKey = Registry.LocalMachine.CreateSubKey(key);
            registryKey.SetValue(value, data ?? string.Empty);
            return true;
        }
        catch (Exception ex)
        {
            exception = ex;
            return false;
        }
    }

    /// <summary>
    /// The value serialized as JSON (a stored JSON text comes back as a JSON string literal), or null
    /// when the value is absent.
    /// </summary>
    public static string? RegistryToJson(string key, string value)
    {
        var data = Read(key, value);
        return data is null ? null : JsonConvert.SerializeObject(data);
    }
}
