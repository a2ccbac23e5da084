/*
 * Creates Duo circuits through the same inherited DoCreateCircuit path as plain circuits,
 * accepting only DeviceType.Circuit and reporting that type through CircuitType. CreateCircuit
 * checks the type and forwards the request with the RTD flag fixed to false. The CreateNewCircuit
 * override builds a Circuit entity with an empty RTD list.
 */
using System;
using System.Collections.Generic;
using Galvinia.TraceNetCloud.Core.Domain.Events;
using Galvinia.TraceNetCloud.Core.Exceptions;
using Galvinia.TraceNetCloud.Core.Interface;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Circuits;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Sensors;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Settings;
using Galvinia.TraceNetCloud.Domain.Repositories;
using Galvinia.TraceNetCloud.Domain.Services.Circuits.Definitions;
using Galvinia.TraceNetCloud.Domain.Services.Definitions;
using Galvinia.TraceNetCloud.Domain.Services.Sensors.Definitions;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;
using Galvinia.TraceNetCloud.Dalrevik.Model;

namespace Galvinia.TraceNetCloud.Domain.Services.Circuits;

public class CreateDuoCircuitService : CreateCircuitBase, ICreateDuoCircuitService
{
    private readonly IIdentityGenerationService _identityGenerationService;

    public CreateDuoCircuitService(ICircuitBaseDependencies circuitBaseDependencies) : base(circuitBaseDependencies) 
    {
        _identityGenerationService = circuitBaseDependencies.IdentityGenerationService;
    }
    
    /// <summary>
    /// Duo circuits report the plain DeviceType.Circuit rather than a type of their own.
    /// </summary>
    public override DeviceType CircuitType => DeviceType.Circuit;

    public void CreateCircuit(Guid controllerId, Guid circuitId, int circuitChannel, int circuitNumber, IEnumerable<CircuitSetting> settings, DeviceType circuitType = DeviceType.Circuit,
        string circuitName = "", string processTagName = null, bool createRtd = true, Entities.Configuration.Controllers.ControllerBase limiterDevice = null)
    {
        // Any circuitType other than DeviceType.Circuit is refused before anything is
        // stored.
        if (circuitType != DeviceType.Circuit)
        {
            throw new TraceNetCloudException($"Unsupported Circuit Type: {circuitType}");
        }

        // False is forwarded in the createRtd position whatever the caller passed. Unlike the
        // plain service, circuitName defaults to an empty string here rather than null.
        DoCreateCircuit(controllerId, circuitId, circuitChannel, circuitNumber, settings, circuitName, processTagName, null, false, null);
    }

    protected override CircuitBase CreateNewCircuit(Guid circuitId, Guid controllerId, string circuitName, int circuitNumber, string circuitExternalId, IEnumerable<CircuitSetting> circuitSettings, string processTagName = null, Entities.Configuration.Controllers.ControllerBase limiterDevice = null)
    {
        // Same construction as the plain circuit service: the external id computed by the caller
        // is stored as given. The circuit gets a fresh empty RTD list along with the received
        // limiter device and process tag name.
        return Entities.Configuration.Circuits.Circuit.CreateNew(circuitId, controllerId, circuitName,circuitNumber, circuitExternalId, circuitSettings, null, null, new List<RTD>(), limiterDevice, processTagName);
    }
}
