/*
 * Lifecycle states of a network item; None is value 0 and the default.
 */
namespace Galvinia.TraceNetCloud.BlazorUI.Enumerations;

public enum NetworkItemStatus
{
    None,
    New,
    Pending,
    Active,
    Failed,
    Removed,
    Moved
}
