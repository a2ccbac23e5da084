/*
 * Chart kinds for history; Temp is value 0 and the default.
 */
namespace Galvinia.TraceNetCloud.BlazorUI.Enumerations;

public enum HistoryChartType
{
    Temp,
    GroundCurrent,
    Current
}
