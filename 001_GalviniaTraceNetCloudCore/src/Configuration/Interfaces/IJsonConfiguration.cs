using Microsoft.Extensions.Configuration;

namespace Galvinia.TraceNetCloud.Core.Configuration.Interfaces;

/// <summary>
/// The configuration read from the JSON settings files.
/// </summary>
public interface IJsonConfiguration : IConfiguration
{
}
