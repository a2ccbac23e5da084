/*
 * Creates ECM controllers for all four ECM device types with a single service. CreateController
 * stores the requested device type and its matching ECM configuration in private properties before
 * it starts the base workflow. This order matters because ControllerType and CreateNewController
 * read those properties instead of receiving them as arguments. ECM controllers are never given a
 * panel.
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
    public class CreateECMService : CreateControllerBase, ICreateECMService
    {
        public CreateECMService(IControllerBaseDependencies controllerBaseDependencies) : base(controllerBaseDependencies)
        {
        }

        public void CreateController(Guid controllerId,
                                     Guid networkDeviceId,
                                     string controllerName,
                                     DeviceType controllerTypeFlag,
                                     int address = 0)
        {
            // This must run before DoCreateController, because ControllerType reports EcmType and
            // CreateNewController builds the entity from Configuration. Both values live on the
            // service instance, so each call's values stay in place until the next call overwrites
            // them.
            EcmType = controllerTypeFlag;
            switch (EcmType)
            {
                case DeviceType.ECM_C:
                    Configuration = EcmConfiguration.C;
                    break;
                case DeviceType.ECM_CL:
                    Configuration = EcmConfiguration.CL;
                    break;
                case DeviceType.ECM_CH:
                    Configuration = EcmConfiguration.CH;
                    break;
                case DeviceType.ECM_L:
                    Configuration = EcmConfiguration.L;
                    break;
            }

            // The null is cast to PanelBase so the call binds to the overload that takes a panel
            // object. CreateNewController also does not pass panelId on to ECM.CreateNew.
            DoCreateController(controllerId, (PanelBase)null, networkDeviceId, controllerName, address);
        }

        private DeviceType EcmType { get; set; }
        private EcmConfiguration Configuration { get; set; }

        public override DeviceType ControllerType => EcmType;

        public override IEnumerable<CircuitSetting> DefaultCircuitSettings => new List<CircuitSetting>();

        protected override ControllerBase CreateNewController(Guid controllerId,
                                                              string externalId,
                                                              Guid? panelId,
                                                              Guid networkDeviceId,
                                                              string controllerName)
        {
            return ECM.CreateNew(controllerId,
                                 externalId,
                                 networkDeviceId,
                                 controllerName,
                                 Configuration);
        }
    }
}
