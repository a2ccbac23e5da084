/*
 * Creates GenesisPanel485 controllers by forwarding to the base DoCreateController with an address
 * and circuit count chosen by the caller. The overrides supply the GenesisPanel485 entity and
 * refuse an address already taken on the network device.
 */
using System;
using System.Collections.Generic;
using Galvinia.TraceNetCloud.Core.Exceptions;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Controllers;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Settings;
using Galvinia.TraceNetCloud.Domain.Services.Controllers.Definitions;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;

namespace Galvinia.TraceNetCloud.Domain.Services.Controllers.CreateController
{
    public class CreateGenesisPanel485Service : CreateControllerBase, ICreateGenesisPanel485Service
    {
        public CreateGenesisPanel485Service(IControllerBaseDependencies controllerBaseDependencies) : base(controllerBaseDependencies)
        {
        }
        
        public void CreateController(Guid controllerId, Guid? panelId, Guid networkDeviceId, string controllerName, int address, 
            int numberOfCircuits)
        {
            // The caller chooses numberOfCircuits, while the 1 and the remaining fixed arguments
            // are the same for every controller of this type.
            DoCreateController(controllerId, panelId, networkDeviceId, controllerName, address, 1, numberOfCircuits, true, null);
        }
        
        public override DeviceType ControllerType => DeviceType.GenesisPanel485;
        
        public override IEnumerable<CircuitSetting> DefaultCircuitSettings => Array.Empty<CircuitSetting>();

        protected override ControllerBase CreateNewController(Guid controllerId, string externalId, Guid? panelId, Guid networkDeviceId,
            string controllerName)
        {
            return GenesisPanel485.CreateNew(controllerId, externalId, panelId, networkDeviceId, controllerName);
        }

        protected override int ValidateOrTransformAddress(Guid networkDeviceId, Guid? panelId, int address)
        {
            // Throws when CheckAddressOnExistingController reports this address for this
            // controller type on the network device, so a second panel at address 5 on one bridge
            // is refused; panelId plays no part.
            if (CheckAddressOnExistingController(networkDeviceId, address, this.ControllerType))
            {
                throw new TraceNetCloudValidationException($"The specified Canbus Address ({address}) is already in use on this Bridge.");
            }

            return address;
        }
    }
}
