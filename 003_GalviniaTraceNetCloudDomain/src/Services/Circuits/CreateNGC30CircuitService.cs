/*
 * Registers a circuit that sits on an NGC30 module and announces the module itself as a
 * controller. CreateCircuit derives the circuit's external id from the controller's external id
 * and the circuit number, and refuses an id that already exists. It resolves an optional process
 * tag and fills in a default name built from the parsed id. When the optional panel holds no
 * circuit at the same Modbus address, a ControllerCreatedEvent for a new NGC30 module is
 * collected, at most once per external id in the collector. The circuit is then inserted and its
 * pending events collected; no sensors are created on this path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Galvinia.TraceNetCloud.Core.Domain.Events;
using Galvinia.TraceNetCloud.Core.Exceptions;
using Galvinia.TraceNetCloud.Core.Interface;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Circuits;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Controllers;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Panels;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.ProcessTags;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Sensors;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Settings;
using Galvinia.TraceNetCloud.Domain.Events.Controllers;
using Galvinia.TraceNetCloud.Domain.Repositories;
using Galvinia.TraceNetCloud.Domain.Services.Circuits.Definitions;
using Galvinia.TraceNetCloud.Domain.Services.Definitions;
using Galvinia.TraceNetCloud.Domain.Services.Sensors.Definitions;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;
using Galvinia.TraceNetCloud.Dalrevik.Model;

namespace Galvinia.TraceNetCloud.Domain.Services.Circuits;

public class CreateNGC30CircuitService : ICreateNGC30CircuitService
{
    private readonly IIdentityGenerationService _identityGenerationService;
    private readonly IProcessTagRepository _processTagRepository;
    private readonly IPanelRepository _panelRepository;
    private readonly IControllerRepository _controllerRepository;
    private readonly ICircuitRepository _circuitRepository;
    private readonly ICreateSensorService _createSensorService;
    private readonly IDomainEventCollector _eventCollector;
    private readonly IExternalIdGeneratorService _externalIdGeneratorService;

    public CreateNGC30CircuitService(ICircuitBaseDependencies circuitBaseDependencies)
    {
        _identityGenerationService = circuitBaseDependencies.IdentityGenerationService;
        _processTagRepository = circuitBaseDependencies.ProcessTagRepository;
        _panelRepository = circuitBaseDependencies.PanelRepository;
        _controllerRepository = circuitBaseDependencies.ControllerRepository;
        _circuitRepository = circuitBaseDependencies.CircuitRepository;
        _createSensorService = circuitBaseDependencies.CreateSensorService;
        _eventCollector = circuitBaseDependencies.EventCollector;
        _externalIdGeneratorService = circuitBaseDependencies.ExternalIdGeneratorService;
    }

    public void CreateCircuit(Guid? panelId, Guid controllerId, string controllerExternalId, Guid networkDeviceId, string controllerName, Guid circuitId, int modbusAddress, int circuitNumber, IEnumerable<CircuitSetting> settings, string circuitName = null, string processTagName = null)
    {
        var circuitExternalId = new EmbryxId(controllerExternalId).ToCircuitId(circuitNumber).ExternalId;

        if (_circuitRepository.Exists(circuitExternalId))
        {
            throw new TraceNetCloudException("A Circuit with this Modbus Address and Subaddress already exists.");
        }

        var processTag = GetOrCreateProcessTag(processTagName);

        var embryxId = new EmbryxId(circuitExternalId);

        // When no name is given, one is composed from the parsed id as serial-address-C plus the
        // channel. An explicit empty string is kept, since ??= only replaces null.
        circuitName ??= $"{embryxId.SerialNumber}-{embryxId.Address}-C{embryxId.CircuitChannel}";

        // Without a panelId there is no panel, so circuits below stays null and the controller
        // event is always attempted.
        var panel = panelId.HasValue ? _panelRepository.GetById(panelId.Value) : null;

        //If we already have that device, then we don't need to create it as it will duplicate an NGC30 per Circuit
        var circuits = panel?.Circuits.Where(o => new EmbryxId(o.ExternalId).Address.Equals(modbusAddress.ToString("X2"), StringComparison.InvariantCultureIgnoreCase));
        // The address comparison formats modbusAddress as two uppercase hex digits, so 10 becomes
        // "0A", and ignores case. An existing circuit whose parsed address is "0a" therefore also
        // counts as a match.
        if (circuits == null || !circuits.Any())
        {
            // circuitExternalId is passed as the module's external id, and the duplicate check
            // inside compares against that same value.
            RaiseControllerCreatedEvent(circuitExternalId, controllerId, panelId, networkDeviceId, controllerName);
        }
        
        // processTag?.Name stores null as the tag name when no usable tag name was supplied.
        var circuit = Entities.Configuration.Circuits.Circuit.CreateNew(circuitId, controllerId, circuitName,
            circuitNumber, circuitExternalId, settings, null, null, new List<RTD>(), null, processTag?.Name);

        _circuitRepository.Insert(circuit);
        _eventCollector.Collect(circuit.GetPendingEvents());
    }

    /// <summary>
    /// Blank or whitespace names skip the repository entirely and yield null. Otherwise the tag is
    /// fetched or created, and any pending events it carries are collected.
    /// </summary>
    private ProcessTag GetOrCreateProcessTag(string processTagName)
    {
        ProcessTag processTag = null;

        if (!string.IsNullOrWhiteSpace(processTagName))
        {
            processTag = _processTagRepository.GetOrCreate(processTagName);
            _eventCollector.Collect(processTag?.GetPendingEvents());
        }

        return processTag;
    }

    private void RaiseControllerCreatedEvent(string controllerExternalId, Guid controllerId, Guid? panelId, Guid networkDeviceId, string controllerName)
    {
        //This is called if this NGC30 is one of multiple on the same controller or is the first on the circuit, so we make NGC30s per circuit
        //This is a fake 1:1 NGC30 to Circuit relationship - if we ever find it doesn't work then we will need to create a single one per controller and handle it
        //differently in the UI as well.
        var ngc30_module = NGC30_Module.CreateNew(controllerId, controllerExternalId, panelId, networkDeviceId, controllerName);

        // The collector is searched for a ControllerCreatedEvent with the same external id, so
        // repeated calls sharing a collector raise only one event. Events of other types cast to
        // null and never match.
        if (!_eventCollector.ContainsEvent(o => (o as ControllerCreatedEvent)?.NewController.ExternalId == controllerExternalId))
        {
            _eventCollector.Collect(new ControllerCreatedEvent(ngc30_module));
        }
    }
}
