/*
 * Creates a circuit with a signature identical to ICreateCircuitService, so the two are
 * interchangeable at call sites.
 */
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Controllers;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Settings;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;

namespace Galvinia.TraceNetCloud.Domain.Services.Circuits.Definitions;

public interface ICreateDuoCircuitService
{
    /// <summary>
    /// The defaults are the same: Circuit type, empty name, null process tag, createRtd true and no
    /// limiter device.
    /// </summary>
    void CreateCircuit(
        Guid controllerId,
        Guid circuitId,
        int circuitChannel,
        int circuitNumber,
        IEnumerable<CircuitSetting> settings,
        DeviceType circuitType = DeviceType.Circuit,
        string circuitName = "",
        string? processTagName = null,
        bool createRtd = true,
        ControllerBase? limiterDevice = null);
}
