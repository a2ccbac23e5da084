/*
 * Creates plain circuits. CreateCircuit rejects any device type other than DeviceType.Circuit and
 * hands the remaining arguments to the inherited DoCreateCircuit. The CreateNewCircuit override
 * supplies the entity factory, which builds a Circuit with an empty RTD list.
 */
using System;
using System.Collections.Generic;
using Galvinia.TraceNetCloud.Core.Domain.Events;
using Galvinia.TraceNetCloud.Core.Exceptions;
using Galvinia.TraceNetCloud.Core.Extensions;
using Galvinia.TraceNetCloud.Core.Interface;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Circuits;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Sensors;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Settings;
using Galvinia.TraceNetCloud.Domain.Services.Circuits.Definitions;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;

namespace Galvinia.TraceNetCloud.Domain.Services.Circuits;

public class CreateCircuitService : CreateCircuitBase, ICreateCircuitService
{
    public CreateCircuitService(ICircuitBaseDependencies circuitBaseDependencies) : base(circuitBaseDependencies)
    {
    }

    public void CreateCircuit(Guid controllerId, Guid circuitId, int circuitChannel, int circuitNumber, IEnumerable<CircuitSetting> settings = null, DeviceType circuitType = DeviceType.Circuit, string circuitName = null, string processTagName = null, bool createRtd = true, Entities.Configuration.Controllers.ControllerBase limiterDevice = null)
    {
        // Only DeviceType.Circuit is accepted here, so any concrete circuit type passed in
        // fails before anything is stored.
        if (circuitType != DeviceType.Circuit)
        {
            throw new TraceNetCloudException($"Unsupported Circuit Type: {circuitType}");
        }
        
        // Only reached for DeviceType.Circuit. The ids, channel, number, settings, name, process
        // tag and createRtd flag go straight through to the inherited DoCreateCircuit.
        DoCreateCircuit(controllerId, circuitId, circuitChannel, circuitNumber, settings, circuitName, processTagName, null, createRtd, null);
    }
    
    /// <summary>
    /// Reports the same type that CreateCircuit insists on, so the check and the property agree.
    /// </summary>
    public override DeviceType CircuitType => DeviceType.Circuit;

    protected override CircuitBase CreateNewCircuit(Guid circuitId, Guid controllerId, string circuitName, int circuitNumber, string circuitExternalId, IEnumerable<CircuitSetting> settings, string processTagName = null, Entities.Configuration.Controllers.ControllerBase limiterDevice = null)
    {
        // A new empty RTD list is made on every call, so no two circuits share one list instance.
        // The caller's external id, processTagName and limiterDevice are passed on as received.
        return Entities.Configuration.Circuits.Circuit.CreateNew(circuitId, controllerId, circuitName,
            circuitNumber, circuitExternalId, settings, null, null, new List<RTD>(), limiterDevice, processTagName);
    }
}
