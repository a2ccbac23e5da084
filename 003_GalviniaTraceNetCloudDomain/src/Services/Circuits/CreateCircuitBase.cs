using Galvinia.TraceNetCloud.Core.Constants;
using Galvinia.TraceNetCloud.Core.Domain.Events;
using Galvinia.TraceNetCloud.Core.Exceptions;
using Galvinia.TraceNetCloud.Core.Interface;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Circuits;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Controllers;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.ProcessTags;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Settings;
using Galvinia.TraceNetCloud.Domain.Repositories;
using Galvinia.TraceNetCloud.Domain.Services.Circuits.Definitions;
using Galvinia.TraceNetCloud.Domain.Services.Definitions;
using Galvinia.TraceNetCloud.Domain.Services.Sensors.Definitions;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;
using Galvinia.TraceNetCloud.Dalrevik.Model;

namespace Galvinia.TraceNetCloud.Domain.Services.Circuits;

/// <summary>
/// Shared creation steps for every circuit type; subclasses supply only the entity itself through
/// CreateNewCircuit.
/// </summary>
public abstract class CreateCircuitBase
{
    private readonly IIdentityGenerationService _identityGenerationService;
    private readonly IProcessTagRepository _processTagRepository;
    private readonly IControllerRepository _controllerRepository;
    private readonly ICircuitRepository _circuitRepository;
    private readonly ICreateSensorService _createSensorService;
    private readonly IDomainEventCollector _eventCollector;
    private readonly IExternalIdGeneratorService _externalIdGeneratorService;

    public abstract DeviceType CircuitType { get; }

    protected abstract CircuitBase CreateNewCircuit(
        Guid circuitId, 
        Guid controllerId,
        string circuitName,
        int circuitNumber,
        string circuitExternalId, 
        IEnumerable<CircuitSetting> circuitSettings,
        string processTagName = null,
        ControllerBase limiterDevice = null);

    protected CreateCircuitBase(ICircuitBaseDependencies circuitBaseDependencies)
    {
        _identityGenerationService = circuitBaseDependencies.IdentityGenerationService;
        _processTagRepository = circuitBaseDependencies.ProcessTagRepository;
        _controllerRepository = circuitBaseDependencies.ControllerRepository;
        _circuitRepository = circuitBaseDependencies.CircuitRepository;
        _createSensorService = circuitBaseDependencies.CreateSensorService;
        _eventCollector = circuitBaseDependencies.EventCollector;
        _externalIdGeneratorService = circuitBaseDependencies.ExternalIdGeneratorService;
    }

    protected virtual void DoCreateCircuit(
        Guid controllerId, 
        Guid circuitId,
        int circuitChannel, 
        int circuitNumber,
        IEnumerable<CircuitSetting> settings,
        string circuitName = null,
        string processTagName = null, 
        string contextOverride = null,
        bool createRtd = true,
        ControllerBase limiterDevice = null)
    {
        // See if a process tag has been supplied.  If it has, create the process tag if it does not already exist
        ProcessTag processTag = null;
        if (!String.IsNullOrWhiteSpace(processTagName))
        {
            processTag = _processTagRepository.GetOrCreate(processTagName);
            // If the processTag was updated...
            if (processTag.HasChanges)
                _eventCollector.Collect(processTag.GetPendingEvents());
        }

        // Make sure the controller exists..
        var controller = _controllerRepository.GetById(controllerId);
        if (controller == null)
            throw new TraceNetCloudException($"Controller with ID {controllerId:B} could not be found.");

        // Channels are 1-based: with MaxCircuits = 8, channels 1 to 8 are accepted and 0 or 9
        // throw.
        if (circuitChannel < 1 || circuitChannel > controller.MaxCircuits)
            throw new IndexOutOfRangeException($"Invalid circuit channel for the given Controller. Must be in the range {{1, {controller.MaxCircuits}}}");

        // Make sure the circuit does not already exist...
        var circuitExternalId = _externalIdGeneratorService.GenerateCircuitId(controller.ExternalId, circuitChannel, contextOverride);
        // Uniqueness is checked on the generated external id, so the same channel under a
        // different contextOverride can yield a separate circuit.
        if (_circuitRepository.Exists(circuitExternalId))
            throw new TraceNetCloudException($"Circuit already exists.");

        var id = new EmbryxId(circuitExternalId); 

        if(circuitName == null)
        {
            // The default name is taken from the parsed external id as serial-address-C plus
            // channel; the sensor names below are built on it.
            circuitName = $"{id.SerialNumber}-{id.Address}-C{id.CircuitChannel}";
        }

        // Now create the new circuit.
        var circuit = CreateNewCircuit(circuitId, controller.ControllerId, circuitName, circuitNumber, circuitExternalId, settings, processTag?.Name, null);

        // If the circuit was updated...
        if (!circuit.HasChanges)
            return; // Nothing more to do...

        // If the controller type implies it is a pass-thru device...
        if (controller.ControllerType == DeviceType.T1PASSTHRU)
            circuit.ChangeRegistrationStatus(DeviceRegistrationStatus.NotRegistered);

        // Save the new circuit
        _circuitRepository.Insert(circuit);
        _eventCollector.Collect(circuit.GetPendingEvents());

        // If the controller is a pass thru...
        if (controller.ControllerType == DeviceType.T1PASSTHRU)
            return;

        // CALDERON controllers get no current or ground-current sensors, but they still get RTDs
        // when createRtd is true.
        if (controller.ControllerType != DeviceType.CALDERON)
        {
            // Also create an adapter sensor for the current reported for this circuit!
            // "-CUR" is the Getter Name for Current.
            _createSensorService.CreateCurrentSensor(circuitId, _identityGenerationService.GenerateNewGuid(), circuitName + "-CUR");

            // Also create an adapter sensor for the ground current reported for this circuit!
            // "-GND" is the Getter Name for Ground Current.
            _createSensorService.CreateGroundCurrentSensor(circuitId, _identityGenerationService.GenerateNewGuid(), circuitName + "-GND");
        }

        // Some device types do not require RTDs.
        if (createRtd)
            CreateRtd(controller, circuitId, circuitName);
    }

    /// <summary>
    /// The first RTD takes the plain circuit name and later ones get "-2", "-3" and so on; the last
    /// argument runs from 3 upward, so with two RTDs it is 3 and 4.
    /// </summary>
    private void CreateRtd(ControllerBase controller, Guid circuitId, string circuitName)
    {
        // Now create the RTD values for this circuit
        for (var i = 0; i < controller.RtdsPerCircuit; i++)
        {
            _createSensorService.CreateRtd(circuitId, _identityGenerationService.GenerateNewGuid(), circuitName + (i == 0 ? "" : $"-{i+1}"), i+3);
        }

    }
}
