/*
 * Builds AS_TS366 controllers by giving the shared creation workflow in CreateControllerBase the
 * three pieces it needs: the device type, the circuit settings and a factory for the entity.
 * CreateController only forwards to DoCreateController, which does the validation, naming, saving
 * and circuit creation.
 */
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Settings;
using Galvinia.TraceNetCloud.Domain.Services.Controllers.Definitions;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;
using System;
using System.Collections.Generic;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Controllers;

namespace Galvinia.TraceNetCloud.Domain.Services.Controllers.CreateController
{
    public class CreateAS_TS366Service : CreateControllerBase, ICreateAS_TS366Service
    {
        public CreateAS_TS366Service(IControllerBaseDependencies controllerBaseDependencies) : base(
            controllerBaseDependencies)
        {
        }

        public override DeviceType ControllerType => DeviceType.AS_TS366;
        /// <summary>
        /// A new empty list is built on each read, so circuits created for this controller type get
        /// no default settings.
        /// </summary>
        public override IEnumerable<CircuitSetting> DefaultCircuitSettings => new List<CircuitSetting>();

        public void CreateController(Guid controllerId, Guid? panelId, Guid networkDeviceId,
            string controllerName,
            int address, int? startingCircuitNumber)
        {
            // No circuit count is passed, so the base class creates one circuit for each of the
            // controller's MaxCircuits.
            DoCreateController(controllerId, panelId, networkDeviceId, controllerName, address,
                startingCircuitNumber);
        }
        /// <summary>
        /// The base class calls this only after the address has been validated and the external id
        /// and name have been worked out.
        /// </summary>
        protected override ControllerBase CreateNewController(Guid controllerId, string externalId,
            Guid? panelId, Guid networkDeviceId, string controllerName) =>
            AS_TS366.CreateNew(controllerId, externalId, panelId, networkDeviceId, controllerName);
    }
}
