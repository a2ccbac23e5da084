/*
 * Creates a circuit addressed by slot number. Settings, name and process tag may be null and are
 * null by default, and createRtd defaults to true; this matches ICreateHtc3CircuitService apart
 * from the method name.
 */
using JetBrains.Annotations;
using System.Collections.Generic;
using System;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Settings;

namespace Galvinia.TraceNetCloud.Domain.Services.Circuits.Definitions;

public interface ICreateHtcCircuitService
{
    void CreateHtcCircuit(
        Guid controllerId,
        Guid circuitId,
        int slotNumber,
        int circuitNumber,
        [CanBeNull] IEnumerable<CircuitSetting> settings = null,
        [CanBeNull] string circuitName = null,
        [CanBeNull] string processTagName = null,
        bool createRtd = true);
}
