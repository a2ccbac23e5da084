/*
 * Creates an NV920 controller with a single circuit whose number, Modbus address and subaddress
 * come from the creation settings. CreateController stores the settings and gives the circuit
 * number to the base DoCreateController. The circuit override ignores its arguments and reads the
 * stored settings, then hands the values to DoCreateCircuit, which builds the Modbus settings and
 * calls the 900-series circuit service. The stored settings must therefore be set before
 * DoCreateController runs.
 */
using System;
using System.Collections.Generic;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Controllers;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Settings;
using Galvinia.TraceNetCloud.Domain.Services.Circuits.Definitions;
using Galvinia.TraceNetCloud.Domain.Services.Controllers.Definitions;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;


namespace Galvinia.TraceNetCloud.Domain.Services.Controllers.CreateController
{
    public class CreateNV920Service : CreateControllerBase, ICreateNV920Service
    {
        private readonly IControllerBaseDependencies _controllerBaseDependencies;
        private readonly ICreateNVent900SeriesCircuitService _createNVent900SeriesCircuitService;
        /// <summary>
        /// Settings of the latest CreateController call; CreateControllerCircuits reads the
        /// address, subaddress and circuit number from here.
        /// </summary>
        private Dictionary<DeviceCreationSettings, object> _creationSettings = new Dictionary<DeviceCreationSettings, object>();

        public CreateNV920Service(IControllerBaseDependencies controllerBaseDependencies, ICreateNVent900SeriesCircuitService createNVent900SeriesCircuitService) : base(controllerBaseDependencies)
        {
            _controllerBaseDependencies = controllerBaseDependencies;
            _createNVent900SeriesCircuitService = createNVent900SeriesCircuitService;
        }

        /// <summary>
        /// Create a NV920 controller along with a circuit
        /// </summary>
        public void CreateController(Guid controllerId
                                    , Guid? panelId
                                    , Guid networkDeviceId
                                    , string controllerName
                                    , Dictionary<DeviceCreationSettings, object> creationSettings)
        {
            _creationSettings = creationSettings;
            // Parsing first means a non-numeric circuit number throws before the controller is
            // created.
            var circuitNumber = int.Parse(_creationSettings[DeviceCreationSettings.Circuit1CircuitNumber].ToString());
            // Address 0 is passed because ValidateOrTransformAddress here returns 0 regardless.
            DoCreateController(controllerId, panelId, networkDeviceId, controllerName, 0, circuitNumber, null, true);
        }

        public override DeviceType ControllerType => DeviceType.NV920;

        public override IEnumerable<CircuitSetting> DefaultCircuitSettings
        {
            get
            {
                // Default settings have empty values; DoCreateCircuit supplies filled ones for the
                // real circuit.
                return new List<CircuitSetting>
                     {
                          new CircuitSetting(EmbryxCircuitSetting.ModbusAddress, "", "", null, deviceIndex: 0),
                          new CircuitSetting(EmbryxCircuitSetting.ModbusSubaddress, "", "" , null, deviceIndex: 0)
                    };
            }
        }

        protected override ControllerBase CreateNewController(Guid controllerId, string externalId, Guid? panelId, Guid networkDeviceId, string controllerName)
        {
            return NV920.CreateNew(controllerId, externalId, panelId, networkDeviceId, controllerName);
        }

        /// <summary>
        /// Only one circuit is ever made here; circuitList, startingCircuitIndex and limiters are
        /// not used.
        /// </summary>
        protected override void CreateControllerCircuits(ControllerBase controller, List<int> circuitList, int startingCircuitIndex, ControllerBase[]? limiters, Dictionary<int, Guid>? circuitIds = null)
        {
            var deviceAddress = int.Parse(_creationSettings[DeviceCreationSettings.Circuit1ModbusAddress].ToString());
            // The stored subaddress is raised by one, e.g. a setting of 2 is written as 3.
            var deviceSubAddress = int.Parse(_creationSettings[DeviceCreationSettings.Circuit1ModbusSubaddress].ToString()) + 1;
            var circuitNumber = int.Parse(_creationSettings[DeviceCreationSettings.Circuit1CircuitNumber].ToString());
            // Name is the controller name through its last '-' plus "-CKT" and the number, e.g.
            // "P-7" with circuit 2 gives "P--CKT2".
            var circuitName = $"{controller.Name.Substring(0, 1 + controller.Name.LastIndexOf('-'))}-CKT{circuitNumber}";

            var newCircuitId = _controllerBaseDependencies.IdentityGenerationService.GenerateNewGuid();
            DoCreateCircuit(controller, deviceAddress, deviceSubAddress, newCircuitId, circuitNumber, circuitName);
        }

        /// <summary>
        /// Builds the address and subaddress settings from the values it is given and passes the
        /// same values to the circuit service, so the settings and the call stay consistent.
        /// </summary>
        private void DoCreateCircuit(ControllerBase controller, int address, int subaddress, Guid newCircuitId, int circuitNumber, string circuitName)
        {
            var circuitSettings = new List<CircuitSetting>
            {
                new CircuitSetting(EmbryxCircuitSetting.ModbusAddress, "", address.ToString(), null, deviceIndex: 0),
                new CircuitSetting(EmbryxCircuitSetting.ModbusSubaddress, "", subaddress.ToString(), null, deviceIndex: 0)
            };

            _createNVent900SeriesCircuitService.CreateCircuit(controller.PanelId, controller.ControllerId, controller.ExternalId, newCircuitId, address, subaddress, circuitNumber, circuitSettings, circuitName);
        }

        protected override int ValidateOrTransformAddress(Guid networkDeviceId, Guid? panelId, int address)
        {
            // Any input returns 0, so NV920 addresses are neither checked nor transformed.
            return 0;
        }
    }
}
