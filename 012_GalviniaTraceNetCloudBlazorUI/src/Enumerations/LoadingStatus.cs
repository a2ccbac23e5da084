/*
 * Complete is an alias of Loaded; both are 0, so they compare equal and an unset status reads as
 * Loaded.
 */
namespace Galvinia.TraceNetCloud.BlazorUI.Enumerations;

public enum LoadingStatus
{
    Loaded,
    Loading,
    Failed,
    NotLoaded,
    Complete = Loaded
}
