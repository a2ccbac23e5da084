/*
 * Deletes a circuit, given either its Guid or a CircuitBase instance the caller already holds.
 */
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Circuits;

namespace Galvinia.TraceNetCloud.Domain.Services.Circuits.Definitions;

public interface IDeleteCircuitService
{
    void DeleteCircuit(Guid circuitId);
    void DeleteCircuit(CircuitBase controllerCircuit);
}
