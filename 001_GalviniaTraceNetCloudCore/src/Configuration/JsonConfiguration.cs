/*
 * Thin wrapper that forwards every indexer read and write and each section, child and reload-token
 * call straight to the injected IConfiguration, adding no caching or logic of its own; the setter
 * changes the wrapped configuration itself, so every holder of that IConfiguration sees the new
 * value.
 */
using Galvinia.TraceNetCloud.Core.Configuration.Interfaces;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Primitives;

namespace Galvinia.TraceNetCloud.Core.Configuration;

public class JsonConfiguration : IJsonConfiguration
{
  private readonly IConfiguration _configuration;

  public JsonConfiguration(IConfiguration configuration)
  {
    _configuration = configuration;
  }

  public string this[string key]
  {
    get => _configuration[key];
    set => _configuration[key] = value;
  }

  public IEnumerable<IConfigurationSection> GetChildren() => _configuration.GetChildren();

  public IChangeToken GetReloadToken() => _configuration.GetReloadToken();

  public IConfigurationSection GetSection(string key) => _configuration.GetSection(key);
}
