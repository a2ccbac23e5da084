/*
 * Kinds of change to an item. None comes last, so the default value 0 is Add, not None.
 */
namespace Galvinia.TraceNetCloud.BlazorUI.Enumerations;

public enum ChangeType
{
    Add,
    Update,
    Move,
    Remove,
    None
}
