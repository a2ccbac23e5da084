/*
 * Creates a circuit on an HTC controller along with its standard sensors. CreateHtcCircuit
 * resolves the controller and insists it is an HTC, then builds the circuit's external id from the
 * controller's external id and the slot number. It refuses to continue if that id is already
 * stored. After inserting the circuit and collecting its pending events, it adds a current sensor
 * and a ground current sensor, plus RTDs when createRtd is true. Every sensor id is drawn from the
 * identity generation service.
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

public class CreateHtcCircuitService : ICreateHtcCircuitService
{
    private readonly IIdentityGenerationService _identityGenerationService;
    private readonly ICreateSensorService _createSensorService;
    private readonly IControllerRepository _controllerRepository;
    private readonly ICircuitRepository _circuitRepository;
    private readonly IDomainEventCollector _eventCollector;

    public CreateHtcCircuitService(ICircuitBaseDependencies circuitBaseDependencies) 
    {
        _identityGenerationService = circuitBaseDependencies.IdentityGenerationService;
        _controllerRepository = circuitBaseDependencies.ControllerRepository;
        _circuitRepository = circuitBaseDependencies.CircuitRepository;
        _createSensorService = circuitBaseDependencies.CreateSensorService;
        _eventCollector = circuitBaseDependencies.EventCollector;
    }
    
    /// <summary>
    /// Validation happens first: a missing or wrong-typed controller, or an occupied slot, throws
    /// before the repository or sensor service is touched.
    /// </summary>
    public void CreateHtcCircuit(Guid controllerId, Guid circuitId, int slotNumber, int circuitNumber, 
        IEnumerable<CircuitSetting> settings = null, string circuitName = null, string processTagName = null, bool createRtd = true)
    {
        var htcController = GetHtcController(controllerId);

        var externalId = new EmbryxId(htcController.ExternalId)
            .ToCircuitId(slotNumber);
        
        // Two calls with the same controller and slot produce the same external id, so the second
        // one fails here.
        if (_circuitRepository.Exists(externalId.ExternalId))
        {
            throw new TraceNetCloudException($"This circuit at slot {slotNumber} already exists");
        }

        var circuit = CreateNewCircuit(circuitId, controllerId, circuitName,
            circuitNumber, externalId.ExternalId, settings, processTagName);

        _circuitRepository.Insert(circuit);
        // Events are collected right after the insert and before any sensor is created.
        _eventCollector.Collect(circuit.GetPendingEvents());

        // Sensor names append "-CUR" and "-GND" to circuitName. A null name yields just the
        // suffix.
        _createSensorService.CreateCurrentSensor(circuitId, _identityGenerationService.GenerateNewGuid(), circuitName +"-CUR");
        _createSensorService.CreateGroundCurrentSensor(circuitId, _identityGenerationService.GenerateNewGuid(), circuitName +"-GND");

        if (createRtd)
        {
            CreateRtd(htcController, circuitId, circuitName);
        }
    }

    /// <summary>
    /// Returns the controller only when it exists and is an HTC; otherwise it throws
    /// InvalidOperationException, including the actual type name when the type is wrong.
    /// </summary>
    private HTC GetHtcController(Guid controllerId)
    {
        var controller = _controllerRepository.GetById(controllerId);
        
        if (controller == null)
        {
            throw new InvalidOperationException("Controller not found!");
        }

        if(controller is not HTC htcController)
        {
            throw new InvalidOperationException("Expected HTC Controller, but referenced Controller is of type: " + controller.GetType().Name);
        }
        
        return htcController;
    }
    
    private CircuitBase CreateNewCircuit(Guid circuitId, Guid controllerId, string circuitName,
        int circuitNumber, string circuitExternalId, IEnumerable<CircuitSetting> settings, string processTagName = null)
    {
        return Entities.Configuration.Circuits.Circuit.CreateNew(circuitId, controllerId, circuitName,
            circuitNumber, circuitExternalId, settings, null, null, new List<RTD>(), null, processTagName);
    }
    
    private void CreateRtd(HTC htcController, Guid circuitId, string circuitName)
    {
        // One RTD is created per RtdsPerCircuit. The first takes circuitName unchanged, and later
        // ones get "-2", "-3" and so on. The fourth argument starts at 3, so two RTDs receive 3
        // and 4.
        for (int i = 0; i < htcController.RtdsPerCircuit; i++)
        {
            _createSensorService.CreateRtd(circuitId, _identityGenerationService.GenerateNewGuid(), $"{circuitName}{(i != 0 ? $"-{i+1}" : string.Empty)}", i+3);
        }
    }
}
