/*
 * Links a circuit to a limiter, with both identified by Guid.
 */
namespace Galvinia.TraceNetCloud.Domain.Services.Circuits.Definitions;

public interface IUpdateCircuitLimiterService
{
    void UpdateCircuitLimiter(Guid circuitId, Guid limiterId);
}
