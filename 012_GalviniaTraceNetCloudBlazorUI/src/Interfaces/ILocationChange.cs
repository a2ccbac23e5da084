namespace Galvinia.TraceNetCloud.BlazorUI.Interfaces;

/// <summary>
/// Marks a network change that puts a node in a new place in the tree; a node holds at most one.
/// </summary>
public interface ILocationChange
{
}
