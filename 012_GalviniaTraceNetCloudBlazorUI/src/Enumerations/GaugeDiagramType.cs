/*
 * Gauge kinds, each with a Display name. TemperatureWithMax shares the name Temperature with
 * Temperature, so the two cannot be told apart by display name and must be compared by enum value.
 */
using System.ComponentModel.DataAnnotations;

namespace Galvinia.TraceNetCloud.BlazorUI.Enumerations;

public enum GaugeDiagramType
{
    [Display(Name = "Temperature")]
    Temperature,
    [Display(Name = "Temperature Avg")]
    TemperatureAvg,
    [Display(Name = "Current")]
    Current,
    [Display(Name = "Ground Current")]
    GroundCurrent,
    [Display(Name = "Limiter")]
    Limiter,
    [Display(Name = "Voltage")]
    Voltage,
    [Display(Name = "Resistance")]
    Resistance,
    [Display(Name = "Power")]
    Power,
    [Display(Name = "Temperature")]
    TemperatureWithMax
}
