/*
 * Routes an incoming batch of controller settings to the controller it names, which is found
 * either by external id or by device id. An unknown controller is skipped without error. A
 * controller of type DCM goes to the DCM settings service. Any other controller goes through the
 * base class's DoAddControllerSettings, whose panel hook does nothing here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using Galvinia.Logging.Interface;
using Galvinia.TraceNetCloud.Core.Domain.Events;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Controllers;
using Galvinia.TraceNetCloud.Domain.Repositories;
using Galvinia.TraceNetCloud.Domain.Services.Controllers.Definitions;
using Galvinia.TraceNetCloud.Domain.ValueObjects;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;

namespace Galvinia.TraceNetCloud.Domain.Services.Controllers
{
    public class AddControllerSettingsService : AddControllerSettingsBase, IAddControllerSettingsService
    {
        /// <summary>
        /// This is the same repository instance the constructor also hands to the base class, whose
        /// own copy is private.
        /// </summary>
        private readonly IControllerRepository _controllerRepository;
        private readonly ILogHelper _logHelper;
        public readonly IAddDCMSettingsService _addDCMSetttingsService;

        public AddControllerSettingsService(IAddDCMSettingsService addDCMSetttingsService, ILogHelper logHelper, IControllerRepository controllerRepository, IDomainEventCollector domainEventCollector) : base(controllerRepository, domainEventCollector)
        {
            _controllerRepository = controllerRepository;
            _addDCMSetttingsService = addDCMSetttingsService;
            _logHelper = logHelper;
        }

        public void AddSettings(string externalId, IReadOnlyDictionary<(EmbryxControllerSetting Setting, byte ProductInstanceId), UnitValue> settings)
        {
            if (!_controllerRepository.Exists(externalId))
            {
                return;
            }

            // Single throws unless exactly one controller matches the external id.
            var controller = _controllerRepository.GetByExternalId(externalId).Single();

            ProcessSettings(controller, settings);

        }

        public void AddSettings(Guid deviceId, IReadOnlyDictionary<(EmbryxControllerSetting Setting, byte ProductInstanceId), UnitValue> commandSettings)
        {
            if (!_controllerRepository.Exists(deviceId))
            {
                return;
            }

            ControllerBase controller = _controllerRepository.GetById(deviceId, true);

            ProcessSettings(controller, commandSettings);
        }

        /// <summary>
        /// The null branch writes no settings. It logs one line per setting, in the form key=value
        /// followed by unit, with the key printed as the (setting, product instance id) tuple.
        /// </summary>
        private void ProcessSettings(ControllerBase controller, IReadOnlyDictionary<(EmbryxControllerSetting Setting, byte ProductInstanceId), UnitValue> settings)
        {
            if (controller == null)
            {
                StringBuilder invalidOperation = new StringBuilder(Environment.NewLine + "No controller with the given Id ");
                foreach (var (key, unitValue) in settings)
                {
                    invalidOperation.AppendLine($"{Environment.NewLine}Setting: {key}={unitValue.Value}{unitValue.Unit}");
                }

                _logHelper.LogError(invalidOperation.ToString());
                return;
            }

            // DCM controllers bypass DoAddControllerSettings entirely, so the base class's
            // repository update and event collection do not run for them on this path.
            if (controller is DCM dcm)
            {
                _addDCMSetttingsService.AddSettings(dcm, settings);
            }
            else
            {
                DoAddControllerSettings(controller, settings);
            }
        }

        /// <summary>
        /// The hook is left empty, so for non-DCM controllers the base path ends once the
        /// controller is saved and its events are collected.
        /// </summary>
        protected override void AddPanelSettings(ControllerBase controller, IReadOnlyDictionary<(EmbryxControllerSetting Setting, byte ProductInstanceId), UnitValue> settings)
        {
            return;
        }
    }
}
