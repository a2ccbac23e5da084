/*
 * The three views a page can show; Settings is value 0 and so the default.
 */
namespace Galvinia.TraceNetCloud.BlazorUI.Enumerations;

public enum ActiveView
{
    Settings,
    Readings,
    Info
}
