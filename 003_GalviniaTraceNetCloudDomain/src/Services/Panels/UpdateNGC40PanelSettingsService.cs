/*
 * Applies panel settings to an NGC40 panel and then to each of its controllers. UpdateSettings
 * runs the base DoUpdatePanelSettings, which updates, saves and collects events for the panel
 * before calling the override here. The override copies every panel setting whose name also exists
 * in EmbryxControllerSetting onto each controller.
 */
namespace Galvinia.TraceNetCloud.Domain.Services.Panels
{
    using System;
    using System.Collections.Generic;
    using Galvinia.TraceNetCloud.Core.Domain.Events;
    using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Panels;
    using Galvinia.TraceNetCloud.Domain.Repositories;
    using Galvinia.TraceNetCloud.Domain.Services.Panels.Definitions;
    using Galvinia.TraceNetCloud.Domain.ValueObjects;
    using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;

    public class UpdateNGC40PanelSettingsService : UpdatePanelSettingsBase, IUpdateNGC40PanelSettingsService
    {
        private readonly IControllerRepository _controllerRepository;
        private readonly IDomainEventCollector _eventCollector;

        public UpdateNGC40PanelSettingsService
        (
            IPanelBaseDependencies panelBaseDependencies,
            IControllerRepository controllerRepository
        ) : base(panelBaseDependencies)
        {
            _controllerRepository = controllerRepository;
            // This collector is read from the same dependency bundle as the one the base class
            // stores.
            _eventCollector = panelBaseDependencies.EventCollector;
        }

        public void UpdateSettings(NGC40Panel panel, IReadOnlyDictionary<EmbryxPanelSetting, UnitValue> settings)
        {
            DoUpdatePanelSettings(panel, settings);
        }

        protected override void UpdateControllerSettings(PanelBase panel, IReadOnlyDictionary<EmbryxPanelSetting, UnitValue> settings)
        {
            var controllers = panel.Controllers;
            foreach (var controller in controllers)
            {
                foreach ((var panelSetting, var panelValue) in settings)
                {
                    // A panel setting applies to controllers only when parsing its name yields an
                    // EmbryxControllerSetting member; names are compared case-sensitively.
                    if (Enum.TryParse(panelSetting.ToString(), out EmbryxControllerSetting embryxControllerSetting))
                    {
                        controller.UpdateSetting(embryxControllerSetting, panelValue.Value);
                    }
                }
                // Update and event collection run once per controller even if no setting matched.
                // A panel with no controllers produces no controller writes.
                _controllerRepository.Update(controller);
                _eventCollector.Collect(controller.GetPendingEvents());
            }
        }
    }
}
