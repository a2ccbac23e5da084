namespace Galvinia.TraceNetCloud.BlazorUI.Interfaces;

/// <summary>
/// Builds every message observer, so each registers with its event hub (Warmup resolves it at start).
/// </summary>
public interface IMessageObserverPreloader
{
}
