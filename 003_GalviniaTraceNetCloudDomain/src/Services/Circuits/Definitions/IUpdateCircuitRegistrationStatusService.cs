/*
 * Changes a circuit's DeviceRegistrationStatus. The external-id overload accepts an optional
 * transaction date, while the Guid overload does not.
 */
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;

namespace Galvinia.TraceNetCloud.Domain.Services.Circuits.Definitions;

public interface IUpdateCircuitRegistrationStatusService
{
    void UpdateCircuit(string externalId, DeviceRegistrationStatus newStatus, DateTimeOffset? transactionDate = null);

    void UpdateCircuit(Guid circuitId, DeviceRegistrationStatus newStatus);
}
