/*
 * Creates a circuit under a controller from a channel, a circuit number and its initial settings.
 */
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Controllers;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Settings;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;

namespace Galvinia.TraceNetCloud.Domain.Services.Circuits.Definitions;

public interface ICreateCircuitService
{
    /// <summary>
    /// The optional arguments default to a plain Circuit type, an empty name, no process tag,
    /// createRtd set to true and no limiter device, so a minimal call passes only the first five
    /// arguments.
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
