/*
 * Progress states reported by INetworkChange.UpdatingStatus; None is zero and so the default.
 */
namespace Galvinia.TraceNetCloud.BlazorUI.Enumerations;

public enum UpdatingStatus
{
    None,
    Updated,
    Updating,
    Waiting,
    Failed
}
