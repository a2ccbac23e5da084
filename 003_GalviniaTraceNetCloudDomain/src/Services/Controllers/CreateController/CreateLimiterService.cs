/*
 * Creates limiter controllers through the base DoCreateController and returns them typed as
 * Limiter. The Genesis Duo with Limiter service calls it through ICreateLimiterService.
 */
using System;
using System.Collections.Generic;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Controllers;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Panels;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Settings;
using Galvinia.TraceNetCloud.Domain.Services.Controllers.Definitions;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;

namespace Galvinia.TraceNetCloud.Domain.Services.Controllers.CreateController
{
    public class CreateLimiterService : CreateControllerBase, ICreateLimiterService
    {
        public CreateLimiterService(IControllerBaseDependencies controllerBaseDependencies) : base(controllerBaseDependencies)
        {
        }
        
        public override DeviceType ControllerType => DeviceType.Limiter;

        public override IEnumerable<CircuitSetting> DefaultCircuitSettings => new List<CircuitSetting>();

        public Limiter CreateLimiter(Guid limiterId, PanelBase panelBase, Guid networkDeviceId, string controllerName, int address,
            int? startingCircuitNumber = null)
        {
            // The as-cast returns null rather than throwing if the created controller is not a
            // Limiter.
            return DoCreateController(limiterId, panelBase, networkDeviceId, controllerName, address, startingCircuitNumber, null,
                true, null) as Limiter;
        }

        protected override ControllerBase CreateNewController(Guid controllerId, string externalId, Guid? panelId, Guid networkDeviceId,
            string controllerName)
        {
            // panelId is not passed on to the entity; only the id, external id, network device and
            // name are.
            return Limiter.CreateNew(controllerId, externalId, networkDeviceId, controllerName);
        }

        protected override int ValidateOrTransformAddress(Guid networkDeviceId, Guid? panelId, int address)
        {
            // Ignores the requested address and returns 0 for every limiter, so the address 1
            // given by the Genesis Duo service becomes 0 wherever this override's result is used.
            return 0;
        }
    }
}
