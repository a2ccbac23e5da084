/*
 * Sets whether a circuit is available. The circuit is found by external id or passed as a
 * CircuitBase, and an optional transaction date defaults to null.
 */
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Circuits;

namespace Galvinia.TraceNetCloud.Domain.Services.Circuits.Definitions;

public interface IUpdateCircuitAvailabilityService
{
    void UpdateCircuitAvailability(string externalId, bool isAvailable, DateTimeOffset? transactionDate = null);

    void UpdateCircuitAvailability(CircuitBase circuit, bool isAvailable, DateTimeOffset? transactionDate = null);
}
