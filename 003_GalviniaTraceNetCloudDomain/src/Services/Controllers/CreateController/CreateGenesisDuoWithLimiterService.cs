/*
 * Builds a Genesis Duo with Limiter in three linked steps: it creates a GenesisDuo panel, then a
 * limiter attached to that panel, then passes both to the base class's
 * DoCreateControllerWithLimiters. The overrides below supply the concrete GenesisDuoWithLimiter
 * entity and leave addresses as given. The order matters because the limiter needs the panel
 * object, and the final call needs both the panel and the limiter.
 */
using System;
using System.Collections.Generic;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Circuits;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Controllers;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Panels;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Settings;
using Galvinia.TraceNetCloud.Domain.Interfaces;
using Galvinia.TraceNetCloud.Domain.Services.Controllers.Definitions;
using Galvinia.TraceNetCloud.Domain.Services.Panels.Definitions;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;
using Galvinia.TraceNetCloud.Dalrevik.Extensions;

namespace Galvinia.TraceNetCloud.Domain.Services.Controllers.CreateController
{
    public class CreateGenesisDuoWithLimiterService : CreateControllerBase, ICreateGenesisDuoWithLimiterService
    {
        private readonly ICreateLimiterService _createLimiterService;
        private readonly ICreatePanelService _createPanelService;
        
        public CreateGenesisDuoWithLimiterService(IControllerBaseDependencies controllerBaseDependencies,
            ICreateLimiterService createLimiterService,
            ICreatePanelService createPanelService) : base(controllerBaseDependencies)
        {
            _createLimiterService = createLimiterService;
            _createPanelService = createPanelService;
        }
        
        public override DeviceType ControllerType => DeviceType.GenesisDuoWithLimiter;

        public override IEnumerable<CircuitSetting> DefaultCircuitSettings => new List<CircuitSetting>();
        
        public void CreateController(Guid controllerId, Guid networkDeviceId, string controllerName)
        {
            // Only a null name is replaced, so an empty string is kept; the default is the enum
            // name plus the first four characters of the id, e.g. id 3f2a9c10-... gives
            // GenesisDuoWithLimiter-3f2a.
            controllerName ??= $"{ControllerType}-{controllerId.ToString().Substring(0, 4)}";

            PanelBase panel = _createPanelService.CreatePanel(GetNewId(), controllerName, networkDeviceId, DeviceType.GenesisDuo,
                new Dictionary<DeviceCreationSettings, object>(), null);

            // The limiter shares the network device and takes a derived name, e.g. Boiler becomes
            // Boiler-Limiter, with address 1 and starting circuit number 2.
            Limiter limiter = _createLimiterService.CreateLimiter(GetNewId(), panel, networkDeviceId, controllerName + "-Limiter", 1, 2);
            
            DoCreateControllerWithLimiters(controllerId, panel, networkDeviceId, new ControllerBase[]{limiter}, controllerName, 1, 1, null, true, null);
        }

        protected override ControllerBase CreateNewController(Guid controllerId, string externalId, Guid? panelId, Guid networkDeviceId,
            string controllerName)
        {
            return GenesisDuoWithLimiter.CreateNew(controllerId, externalId, networkDeviceId, controllerName);
        }

        /// <summary>
        /// Returns the requested address unchanged, with no check for clashes on the network
        /// device.
        /// </summary>
        protected override int ValidateOrTransformAddress(Guid networkDeviceId, Guid? panelId, int address)
        {
            return address;
        }
    }
}
