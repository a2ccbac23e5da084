/*
 * Assigns a process tag, given as a name string, to a circuit.
 */
namespace Galvinia.TraceNetCloud.Domain.Services.Circuits.Definitions;

public interface IChangeCircuitProcessTagService
{
    void ChangeProcessTag(Guid circuitId, string processTag);
}
