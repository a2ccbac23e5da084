/*
 * Creates a circuit on an HTC3 controller together with its sensors. CreateHtc3Circuit loads the
 * controller and checks its type, then derives the circuit's external id from the controller's
 * external id and the slot number. A slot whose id is already stored is refused. The new circuit
 * is inserted and its pending domain events handed to the collector. A current sensor, a ground
 * current sensor and, when requested, the controller's configured number of RTDs are then created
 * through the sensor service, each with a freshly generated id.
 */
using System;
using System.Collections.Generic;
using Galvinia.TraceNetCloud.Core.Domain.Events;
using Galvinia.TraceNetCloud.Core.Exceptions;
using Galvinia.TraceNetCloud.Core.Interface;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Circuits;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Controllers;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Sensors;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Settings;
using Galvinia.TraceNetCloud.Domain.Repositories;
using Galvinia.TraceNetCloud.Domain.Services.Circuits.Definitions;
using Galvinia.TraceNetCloud.Domain.Services.Sensors.Definitions;
using Galvinia.TraceNetCloud.Dalrevik.Model;

namespace Galvinia.TraceNetCloud.Domain.Services.Circuits;

public class CreateHtc3CircuitService : ICreateHtc3CircuitService
{
    private readonly IIdentityGenerationService _identityGenerationService;
    private readonly ICreateSensorService _createSensorService;
    private readonly IControllerRepository _controllerRepository;
    private readonly ICircuitRepository _circuitRepository;
    private readonly IDomainEventCollector _eventCollector;

    public CreateHtc3CircuitService(ICircuitBaseDependencies circuitBaseDependencies) 
    {
        _identityGenerationService = circuitBaseDependencies.IdentityGenerationService;
        _controllerRepository = circuitBaseDependencies.ControllerRepository;
        _circuitRepository = circuitBaseDependencies.CircuitRepository;
        _createSensorService = circuitBaseDependencies.CreateSensorService;
        _eventCollector = circuitBaseDependencies.EventCollector;
    }
    
    /// <summary>
    /// The controller lookup and the duplicate check both run before anything is inserted, so when
    /// either throws, no circuit or sensor is created.
    /// </summary>
    public void CreateHtc3Circuit(Guid controllerId, Guid circuitId, int slotNumber, int circuitNumber, IEnumerable<CircuitSetting> settings = null, string circuitName = null, string processTagName = null, bool createRtd = true)
    {
        var htc3Controller = GetHtc3Controller(controllerId);
        
        var externalId = new EmbryxId(htc3Controller.ExternalId)
            .ToCircuitId(slotNumber);
        
        if (_circuitRepository.Exists(
                externalId.ExternalId))
        {
            throw new TraceNetCloudException($"This circuit at slot {slotNumber} already exists");
        }

        var circuit = CreateNewCircuit(circuitId, controllerId, circuitName,
            circuitNumber, externalId.ExternalId, settings, processTagName);
        
        // The circuit is stored under circuitId and the computed external id, and the sensors
        // below are attached to that same circuitId.
        _circuitRepository.Insert(circuit);
        _eventCollector.Collect(circuit.GetPendingEvents());

        // A null circuitName concatenates as empty, giving the sensor names "-CUR" and "-GND".
        _createSensorService.CreateCurrentSensor(circuitId, _identityGenerationService.GenerateNewGuid(), circuitName +"-CUR");
        _createSensorService.CreateGroundCurrentSensor(circuitId, _identityGenerationService.GenerateNewGuid(), circuitName +"-GND");
        
        // With createRtd false, only the current and ground current sensors exist for the circuit.
        if (createRtd)
        {
            CreateRtd(htc3Controller, circuitId, circuitName);
        }
    }

    /// <summary>
    /// Throws InvalidOperationException when the id is unknown or points at a controller of another
    /// type, naming the actual type in the message.
    /// </summary>
    private HTC3 GetHtc3Controller(Guid controllerId)
    {
        var controller = _controllerRepository.GetById(controllerId);
        
        if (controller == null)
        {
            throw new InvalidOperationException("Controller not found!");
        }

        if(controller is not HTC3 htc3Controller)
        {
            throw new InvalidOperationException("Expected HTC3 Controller, but referenced Controller is of type: " + controller.GetType().Name);
        }

        return htc3Controller;
    }
    
    private CircuitBase CreateNewCircuit(Guid circuitId, Guid controllerId, string circuitName,
        int circuitNumber, string circuitExternalId, IEnumerable<CircuitSetting> settings, string processTagName = null)
    {
        return Entities.Configuration.Circuits.Circuit.CreateNew(circuitId, controllerId, circuitName,
            circuitNumber, circuitExternalId, settings, null, null, new List<RTD>(), null, processTagName);
    }
    
    private void CreateRtd(HTC3 htcController, Guid circuitId, string circuitName)
    {
        // The loop count comes from the controller's RtdsPerCircuit. With a count of 3 and the
        // name "P1", it creates "P1", "P1-2" and "P1-3" with fourth arguments 3, 4 and 5. A count
        // of zero or less creates none.
        for (int i = 0; i < htcController.RtdsPerCircuit; i++)
        {
            _createSensorService.CreateRtd(circuitId, _identityGenerationService.GenerateNewGuid(), $"{circuitName}{(i != 0 ? $"-{i+1}" : string.Empty)}", i+3);
        }
    }
}
