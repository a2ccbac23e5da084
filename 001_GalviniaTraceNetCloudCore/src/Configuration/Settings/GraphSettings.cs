/*
 * Mutable record struct of three boundary pairs; being a value type, copies never share edits.
 */
namespace Galvinia.TraceNetCloud.Core.Configuration.Settings;

public record struct GraphSettings
{
    public GraphBoundaries CurrentBoundaries { get; set; }
    public GraphBoundaries GroundCurrentBoundaries { get; set; }
    public GraphBoundaries TemperatureBoundaries { get; set; }
}
