namespace Galvinia.TraceNetCloud.BlazorUI.Interfaces;

/// <summary>
/// Fills the persistent query caches when it is built (Warmup resolves it at start).
/// </summary>
public interface ICachePreloader
{
}
