/*
 * Creates DCM controllers through the shared creation base, supplying the DCM entity factory, an
 * empty default circuit setting list and its own address rule. CreateController forwards its
 * arguments to the base workflow unchanged, and the two protected overrides provide the DCM entity
 * and the address check.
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
    public class CreateDCMService : CreateControllerBase, ICreateDCMService
    {
        public CreateDCMService(IControllerBaseDependencies controllerBaseDependencies) : base(controllerBaseDependencies)
        {
        }

        public void CreateController(Guid controllerId,
                                     Guid? panelId,
                                     Guid networkDeviceId,
                                     string controllerName,
                                     int address = 0,
                                     int? startingCircuitNumber = null,
                                     bool createCircuits = true)
        {
            // Of all the creation services called by the dispatcher, only this one receives the
            // createCircuits flag, and it passes the flag to the base workflow unchanged.
            DoCreateController(controllerId, panelId, networkDeviceId, controllerName, address, startingCircuitNumber, null, createCircuits);
        }

        public override DeviceType ControllerType => DeviceType.DCM;

        /// <summary>
        /// A new empty list is built on each read, so no list instance is shared between
        /// controllers.
        /// </summary>
        public override IEnumerable<CircuitSetting> DefaultCircuitSettings => new List<CircuitSetting>();

        protected override ControllerBase CreateNewController(Guid controllerId,
                                                              string externalId,
                                                              Guid? panelId,
                                                              Guid networkDeviceId,
                                                              string controllerName)
        {
            return DCM.CreateNew(controllerId,
                                 externalId,
                                 panelId,
                                 networkDeviceId,
                                 controllerName);
        }

        /// <summary>
        /// Rejects addresses outside 1 to 12, then rejects an address already taken by another
        /// controller on the same network device, and otherwise returns the address unchanged. For
        /// example, the dispatcher's default address 0 fails the range check, so a DCM always needs
        /// an explicit CANbus or Modbus address in its settings.
        /// </summary>
        protected override int ValidateOrTransformAddress(Guid networkDeviceId, Guid? panelId, int address)
        {
            if (address < 1 || address > 12)
            {
                throw new TraceNetCloudValidationException($"Invalid Canbus address: {address}. Valid addresses are 1-12");
            }
            if (CheckAddressOnExistingController(networkDeviceId, address))
            {
                throw new TraceNetCloudValidationException($"The specified Canbus Address ({address}) is already in use on this Bridge.");
            }
            return address;
        }
    }
}
