/*
 * Creates DTM controllers through the shared creation base, supplying the DTM entity factory and
 * an empty default circuit setting list. It does not override address handling, so the inherited
 * address behaviour applies to DTMs.
 */
using System;
using System.Collections.Generic;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Controllers;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Settings;
using Galvinia.TraceNetCloud.Domain.Services.Controllers.Definitions;
using Galvinia.TraceNetCloud.Domain.Services.Sensors.Definitions;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;

namespace Galvinia.TraceNetCloud.Domain.Services.Controllers.CreateController
{
    public class CreateDtmService : CreateControllerBase, ICreateDtmService
    {
        public CreateDtmService(IControllerBaseDependencies controllerBaseDependencies) : base(controllerBaseDependencies)
        {
        }

        public override DeviceType ControllerType => DeviceType.DTM;

        /// <summary>
        /// A new empty list is built on every read, as in the other creation services.
        /// </summary>
        public override IEnumerable<CircuitSetting> DefaultCircuitSettings => new List<CircuitSetting>();

        public void CreateDtm(Guid dtmId, Guid? panelId, Guid networkDeviceId, string controllerName, int address, Dictionary<int, Guid> circuitIds = null)
        {
            // Passes circuitIds by name and leaves the base workflow's other optional arguments,
            // such as the starting circuit number, at their defaults.
            DoCreateController(dtmId, panelId, networkDeviceId, controllerName, address, circuitIds: circuitIds);
        }

        protected override ControllerBase CreateNewController(Guid controllerId,
                                                              string externalId,
                                                              Guid? panelId,
                                                              Guid networkDeviceId,
                                                              string controllerName)
        {
            return DTM.CreateNew(controllerId,
                                 externalId,
                                 panelId,
                                 networkDeviceId,
                                 controllerName);
        }
    }
}
