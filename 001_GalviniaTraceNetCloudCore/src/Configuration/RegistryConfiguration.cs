/*
 * Passes registry reads and writes through to SystemRegistryUtilities unchanged, returning the
 * write's bool and out exception exactly as that call gives them.
 */
using Galvinia.TraceNetCloud.Core.Configuration.Interfaces;
using Galvinia.TraceNetCloud.Core.Utilities;

namespace Galvinia.TraceNetCloud.Core.Configuration;

public class RegistryConfiguration : IRegistryConfiguration
{
  public object? GetData(string key, string value)
  {
    return SystemRegistryUtilities.Read(key, value);
  }

  public bool TrySetData(string key, string value, object? data, out Exception? exception)
  {
    return SystemRegistryUtilities.TryWrite(key, value, data, out exception);
  }
}
