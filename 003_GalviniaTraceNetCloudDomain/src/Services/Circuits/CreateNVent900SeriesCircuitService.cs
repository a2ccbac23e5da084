/*
 * Registers a circuit on a 900 series device reached over Modbus and announces a virtual NV910
 * controller for it. CreateCircuit builds the circuit's external id from the controller's external
 * id, the subaddress and the Modbus address override, and refuses an existing id. It resolves an
 * optional process tag and fills a default name from the parsed id. If the optional panel holds no
 * circuit at the same address, a ControllerCreatedEvent for an NV910 keyed by the circuit's parent
 * external id is collected once per collector. The circuit is then inserted and its events
 * collected.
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

public class CreateNVent900SeriesCircuitService : ICreateNVent900SeriesCircuitService
{
    private readonly IIdentityGenerationService _identityGenerationService;
    private readonly IProcessTagRepository _processTagRepository;
    private readonly IPanelRepository _panelRepository;
    private readonly IControllerRepository _controllerRepository;
    private readonly ICircuitRepository _circuitRepository;
    private readonly ICreateSensorService _createSensorService;
    private readonly IDomainEventCollector _eventCollector;
    private readonly IExternalIdGeneratorService _externalIdGeneratorService;

    public CreateNVent900SeriesCircuitService(ICircuitBaseDependencies circuitBaseDependencies)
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

    public void CreateCircuit(Guid? panelId, Guid controllerId, string controllerExternalId, Guid circuitId,
        int modbusAddress, int modbusSubaddress, int circuitNumber, IEnumerable<CircuitSetting> settings, string circuitName = null, string processTagName = null)
    {
        // Both the subaddress and the Modbus address feed the circuit id, and that combined id is
        // what the duplicate check below tests.
        var circuitExternalId = new EmbryxId(controllerExternalId)
            .ToCircuitId(modbusSubaddress, modbusOverride: modbusAddress).ExternalId;

        if (_circuitRepository.Exists(circuitExternalId))
        {
            throw new TraceNetCloudException("A Circuit with this Modbus Address and Subaddress already exists.");
        }

        var processTag = GetOrCreateProcessTag(processTagName);

        var embryxId = new EmbryxId(circuitExternalId);

        // When circuitName is null, the default is serial-address-C plus the channel, taken from
        // the freshly parsed circuit id. An empty string is left untouched.
        circuitName ??= $"{embryxId.SerialNumber}-{embryxId.Address}-C{embryxId.CircuitChannel}";

        var panel = panelId.HasValue ? _panelRepository.GetById(panelId.Value) : null;

        //If we already have that device, then we don't need to create it as it will duplicate an NV900 Series per Circuit
        var circuits = panel?.Circuits.Where(o => new EmbryxId(o.ExternalId).Address.Equals(modbusAddress.ToString("X2"), StringComparison.InvariantCultureIgnoreCase));
        // modbusAddress is compared as two-digit uppercase hex with case ignored, so 255 gives
        // "FF". A missing panel leaves circuits null, so the controller event is attempted.
        if (circuits == null || !circuits.Any())
        {
            // The event's controller is derived solely from the parsed circuit id.
            RaiseControllerCreatedEvent(embryxId);
        }
        
        // A null processTag leaves the circuit's process tag name null.
        var circuit = Entities.Configuration.Circuits.Circuit.CreateNew(circuitId, controllerId, circuitName,
            circuitNumber, circuitExternalId, settings, null, null, new List<RTD>(), null, processTag?.Name);

        _circuitRepository.Insert(circuit);
        _eventCollector.Collect(circuit.GetPendingEvents());
    }

    /// <summary>
    /// Whitespace-only or null names return null without a repository call. Otherwise the tag is
    /// fetched or created and its pending events are collected.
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

    private void RaiseControllerCreatedEvent(EmbryxId embryxId)
    {
        //This is called if this NV910 is one of multiple on the same controller or is the first on the circuit, so we make NV910s per circuit
        //This is a fake 1:1 NV910 to Circuit relationship - if we ever find it doesn't work then we will need to create a single one per controller and handle it
        //differently in the UI as well.
        var virtualControllerId = embryxId.ParentExternalId;
        // The NV910 carries only the parent external id; its Guid arguments are Guid.Empty and its
        // other arguments null.
        var nV910 = NV910.CreateNew(Guid.Empty, virtualControllerId, null, Guid.Empty, null);

        // Several circuits on the same device share one parent external id, so only the first call
        // per collector adds the event. Events of other types cast to null and are ignored.
        if (!_eventCollector.ContainsEvent(o => (o as ControllerCreatedEvent)?.NewController.ExternalId == virtualControllerId))
        {
            _eventCollector.Collect(new ControllerCreatedEvent(nV910));
        }
    }
}
