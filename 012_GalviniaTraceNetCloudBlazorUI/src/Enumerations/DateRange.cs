/*
 * Each value is the span in days, so casting Week gives 7, ThreeMonths gives 90 and Minute gives
 * 0.
 */
namespace Galvinia.TraceNetCloud.BlazorUI.Enumerations;

public enum DateRange
{
    Minute = 0,
    Day = 1,
    Week = 7,
    Month = 30,
    ThreeMonths = 90,
    SixMonths = 180
}
