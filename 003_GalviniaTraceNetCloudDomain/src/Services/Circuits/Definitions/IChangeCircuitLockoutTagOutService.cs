/*
 * Requests a lockout/tag-out change for a circuit, given its Guid and target LockoutTagOutValue.
 */
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings.Values;

namespace Galvinia.TraceNetCloud.Domain.Services.Circuits.Definitions;

public interface IChangeCircuitLockoutTagOutService
{
    void RequestLockoutTagOutChange(Guid circuitId, LockoutTagOutValue setting);
}
