/*
 * Creates a Genesis Duo controller together with its own panel, its circuits and their RTD
 * sensors. CreateController fills in a name when none is given, creates a GenesisDuoPanel on the
 * same network device, then runs the base workflow with address 1 and starting circuit 1. The
 * circuit step of that workflow is overridden here. Each circuit is created through the Duo
 * circuit service and takes the next remaining limiter. It then gets RtdsPerCircuit RTDs, whose
 * sensor addresses are numbered across the whole controller.
 */
using System;
using System.Collections.Generic;
using Galvinia.TraceNetCloud.Core.Interface;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Controllers;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Panels;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Settings;
using Galvinia.TraceNetCloud.Domain.Services.Circuits.Definitions;
using Galvinia.TraceNetCloud.Domain.Services.Controllers.Definitions;
using Galvinia.TraceNetCloud.Domain.Services.Panels.Definitions;
using Galvinia.TraceNetCloud.Domain.Services.Sensors.Definitions;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;

namespace Galvinia.TraceNetCloud.Domain.Services.Controllers.CreateController
{
    
    public class CreateGenesisDuoService : CreateControllerBase, ICreateGenesisDuoService
    {
        private readonly ICreatePanelService _createPanelService;
        private readonly ICreateDuoCircuitService _createDuoCircuitService;
        private readonly ICreateSensorService _createSensorService;
        /// <summary>
        /// Taken from the shared dependencies rather than injected separately; it supplies fresh
        /// ids for circuits that have no given id and for every RTD.
        /// </summary>
        private readonly IIdentityGenerationService _identityGenerationService;

        public CreateGenesisDuoService(IControllerBaseDependencies controllerBaseDependencies, 
                                       ICreatePanelService createPanelService, 
                                       ICreateDuoCircuitService createDuoCircuitService,
                                       ICreateSensorService createSensorService
                                   ) :
            base(controllerBaseDependencies)
        {
            _createPanelService = createPanelService;
            _createDuoCircuitService = createDuoCircuitService;
            _createSensorService = createSensorService;
            _identityGenerationService = controllerBaseDependencies.IdentityGenerationService;
        }

        public override DeviceType ControllerType => DeviceType.GenesisDuo;

        public override IEnumerable<CircuitSetting> DefaultCircuitSettings => new List<CircuitSetting>();

        public void CreateController(Guid controllerId,
                                     Guid networkDeviceId,
                                     string controllerName)
        {
            // For example, a controller id whose string form starts with "3f2a" gives the name
            // "GenesisDuo-3f2a", because only the first four characters of the id are kept.
            if (controllerName is null)
            {
                // Auto generate the name because we didn't provide one
                controllerName = $"{ControllerType}-{controllerId.ToString().Substring(0,4)}";
            }

            // The panel gets a new id and the controller's name, and is created on the same
            // network device with no settings. It is created before the controller so it can be
            // handed to DoCreateController.
            var panel = _createPanelService.CreatePanel(GetNewId(),
                                                        controllerName,
                                                        networkDeviceId,
                                                        DeviceType.GenesisDuoPanel,
                                                        new Dictionary<DeviceCreationSettings, object>(),
                                                        null);

            // Address 1 is fixed, and ValidateOrTransformAddress below returns it unchanged, so
            // Duo controllers get no range or duplicate address check here.
            DoCreateController(controllerId,
                               panel,
                               networkDeviceId,
                               controllerName,
                               1,
                               startingCircuitNumber: 1);
        }

        protected override void CreateControllerCircuits(ControllerBase controller,
                                                         List<int> circuitList,
                                                         int startingCircuitIndex,
                                                         ControllerBase[] limiters,
                                                         Dictionary<int,Guid> circuitIds = null)
        {
            // Looks up a caller-supplied id by the circuit's index, not by its number within the
            // list, and falls back to a newly generated GUID when the map is null or lacks that
            // index.
            Guid GetCircuitId(int circuitNumber)
            {
                if (!(circuitIds?.ContainsKey(circuitNumber) ?? false))
                {
                    return _identityGenerationService.GenerateNewGuid();
                }
                return circuitIds[circuitNumber];
            }

            var limiterIndex = 0;
            var sensorAddress = 1;
            foreach (var circuitNumber in circuitList)
            {
                // The index is the circuit number offset by startingCircuitIndex; a starting index
                // of 0 and circuit number 2 give index 2. That index is the key into circuitIds
                // and the number in the circuit name.
                var circuitIndex = startingCircuitIndex + circuitNumber;
                var circuitId = GetCircuitId(circuitIndex);

                // Keeps the controller name up to and including its last hyphen and appends
                // "-CKT{index}-SPARE". With index 2, "GenesisDuo-3f2a" becomes
                // "GenesisDuo--CKT2-SPARE", and a name without a hyphen contributes nothing.
                var circuitName = $"{controller.Name.Substring(0, 1 + controller.Name.LastIndexOf('-'))}-CKT{circuitIndex}-SPARE";

                // Limiters are handed out one per circuit in list order; once the array is used
                // up, each remaining circuit gets null.
                var limiter = limiters.Length > limiterIndex ? limiters[limiterIndex++] : null;
                _createDuoCircuitService.CreateCircuit(controller.ControllerId,
                                                      circuitId,
                                                      circuitNumber,
                                                      circuitIndex,
                                                      DefaultCircuitSettings,
                                                      DeviceType.Circuit, // A Duo card's circuit has the one circuit type of the model
                                                      circuitName,
                                                      processTagName: null,
                                                      createRtd: false,
                                                      limiter);

                // sensorAddress is never reset between circuits, so with two RTDs per circuit the
                // first circuit's sensors get addresses 1 and 2 and the second circuit's get 3 and
                // 4.
                for (var rtdIndex = 0; rtdIndex < controller.RtdsPerCircuit; rtdIndex++)
                {
                    // A single RTD keeps the bare circuit name; when there is more than one per
                    // circuit, each RTD gets a numeric suffix.
                    var rtdName = controller.RtdsPerCircuit > 1 ? $"{circuitName}-{rtdIndex + 1}" : circuitName;
                    // The fifth argument is rtdIndex + 3, which restarts at 3 for each circuit,
                    // unlike sensorAddress, which keeps counting.
                    _createSensorService.CreateDuoRtd(controller.ControllerId,
                                                      circuitId,
                                                      _identityGenerationService.GenerateNewGuid(),
                                                      rtdName,
                                                      rtdIndex + 3,
                                                      sensorAddress);
                    sensorAddress++;
                }
            }
        }

        protected override ControllerBase CreateNewController(Guid controllerId,
                                                              string externalId,
                                                              Guid? panelId,
                                                              Guid networkDeviceId,
                                                              string controllerName)
        {
            // The Duo entity is created without panelId; the panel made in CreateController
            // reaches DoCreateController as a panel object instead.
            return GenesisDuo.CreateNew(controllerId,
                                        externalId,
                                        networkDeviceId,
                                        controllerName);
        }

        /// <summary>
        /// Accepts any address unchanged, whereas the DCM service enforces the range 1 to 12 and
        /// uniqueness on the network device.
        /// </summary>
        protected override int ValidateOrTransformAddress(Guid networkDeviceId, Guid? panelId, int address)
        {
            return address;
        }
    }
}
