/*
 * Pairs a numeric value with its unit string, compared by value.
 */
namespace Galvinia.TraceNetCloud.VirtualControllerServer.Models
{
    public record UnitValue(double Value, string Unit);
}
