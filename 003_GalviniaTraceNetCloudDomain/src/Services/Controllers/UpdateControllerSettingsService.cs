/*
 * Applies a batch of setting values to one controller, found through its panel when the panel
 * exists and otherwise straight from the repository. The settings are validated against the
 * controller type before anything changes, and validateOnly stops the method right after that
 * check. Controllers on an NGC40 panel are handed to the NGC40 settings service. For every other
 * controller each setting is applied, the controller is saved once and its pending events are
 * collected.
 */
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Panels;
using Galvinia.TraceNetCloud.Domain.Repositories;
using Galvinia.TraceNetCloud.Domain.Services.Controllers.Definitions;
using Galvinia.TraceNetCloud.Domain.ValueObjects;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;
using Galvinia.TraceNetCloud.Core.Domain.Events;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Galvinia.TraceNetCloud.Domain.Services.Controllers
{
    /// <summary>
    /// Service to update a controller's settings.
    /// </summary>
    public class UpdateControllerSettingsService : IUpdateControllerSettingsService
    {
        private readonly IControllerRepository _controllerRepository;
        private readonly IControllerSettingValidationService _controllerSettingValidator;
        private readonly IPanelRepository _panelRepository;
        private readonly IDomainEventCollector _eventCollector;
        private readonly IUpdateNgc40ControllerSettingsService _updateNgc40ControllerSettingsService;

        public UpdateControllerSettingsService(
            IControllerRepository controllerRepository,
            IControllerSettingValidationService controllerSettingValidator,
            IPanelRepository panelRepository,
            IDomainEventCollector eventCollector, IUpdateNgc40ControllerSettingsService updateNgc40ControllerSettingsService)
        {
            _controllerRepository = controllerRepository;
            _controllerSettingValidator = controllerSettingValidator;
            _panelRepository = panelRepository;
            _eventCollector = eventCollector;
            _updateNgc40ControllerSettingsService = updateNgc40ControllerSettingsService;
        }

        public void UpdateSettings(Guid? panelId, Guid controllerId, IReadOnlyDictionary<(EmbryxControllerSetting Setting, byte ControllerIndex), UnitValue> settings, bool validateOnly)
        {
            // An unknown or missing panel id is not an error; the controller is then looked up
            // directly.
            var panel = panelId.HasValue && _panelRepository.Exists(panelId.Value)
                ? _panelRepository.GetById(panelId.Value, true)
                : null;

            // SingleOrDefault yields null when the panel has no such controller and throws if the
            // id appears twice.
            var controller = panel == null
                    ? _controllerRepository.GetById(controllerId, true)
                    : panel.Controllers.SingleOrDefault(controller => controller.ControllerId == controllerId);

            // NOTE: Just leave if we didn't find the controller specified
            if (controller == null)
            {
                return;
            }

            // Runs before the validateOnly exit, so both modes check the same rules against the
            // controller's type.
            _controllerSettingValidator.ValidateControllerSettings(settings, controller.ControllerType);

            if (validateOnly)
            {
                return;
            }

            // The branch depends on the panel type, so an NGC40 controller looked up without its
            // panel takes the generic path.
            if (panel?.PanelType == DeviceType.NGC40Panel)
            {
                _updateNgc40ControllerSettingsService.UpdateSettings(panel as NGC40Panel, controllerId, settings);
                return;

            }

            DoUpdateControllerSettings(panel, controller, settings);
        }

        protected void DoUpdateControllerSettings(PanelBase panel, Entities.Configuration.Controllers.ControllerBase controller, IReadOnlyDictionary<(EmbryxControllerSetting Setting, byte ControllerIndex), UnitValue> settings)
        {
            // Each key carries a controller index, which is passed through so one call can target
            // sub-controllers.
            foreach (var ((setting, controllerIndex), value) in settings)
            {
                controller.UpdateSetting(setting, value.Value, controllerIndex);
            }


            // Saved once after all settings are applied, then the events raised by those updates
            // are collected.
            this._controllerRepository.Update(controller);
            this._eventCollector.Collect(controller.GetPendingEvents());
        }
    }
}
