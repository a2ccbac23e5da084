namespace Galvinia.TraceNetCloud.Domain.Interfaces;

/// <summary>
/// Marks a controller built by this maker (a native device) as opposed to a third-party one.
/// </summary>
public interface INativeDevice
{
}
