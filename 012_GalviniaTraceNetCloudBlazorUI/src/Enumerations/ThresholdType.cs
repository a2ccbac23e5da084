/*
 * Threshold levels declared from HighHigh (0) down to LowLow (6), so numeric order follows
 * declared order.
 */
namespace Galvinia.TraceNetCloud.BlazorUI.Enumerations;

public enum ThresholdType
{
    HighHigh,
    High,
    Max,
    Maintain,
    Min,
    Low,
    LowLow
}
