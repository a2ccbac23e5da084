/*
 * Requests a power-state change for a circuit, given its Guid and target CircuitPowerStateSetting.
 */
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings.Values;

namespace Galvinia.TraceNetCloud.Domain.Services.Circuits.Definitions;

public interface IChangeCircuitPowerStateService
{
    void RequestPowerStateChange(Guid circuitId, CircuitPowerStateSetting newSetting);
}
