/*
 * Template for panel settings updates. DoUpdatePanelSettings writes every setting's value onto the
 * panel, saves it and collects its pending events. Only then does it hand the same settings to the
 * subclass's UpdateControllerSettings, so panel events reach the collector before any controller
 * events.
 */
namespace Galvinia.TraceNetCloud.Domain.Services.Panels
{
    using System.Collections.Generic;
    using Galvinia.TraceNetCloud.Core.Domain.Events;
    using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Panels;
    using Galvinia.TraceNetCloud.Domain.Events.Panels;
    using Galvinia.TraceNetCloud.Domain.Repositories;
    using Galvinia.TraceNetCloud.Domain.Services.Panels.Definitions;
    using Galvinia.TraceNetCloud.Domain.ValueObjects;
    using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;

    public abstract class UpdatePanelSettingsBase
    {
        private readonly IPanelRepository _panelRepository;
        private readonly IDomainEventCollector _eventCollector;

        protected UpdatePanelSettingsBase
        (
            IPanelBaseDependencies panelBaseDependencies
        )
        {
            _panelRepository = panelBaseDependencies.PanelRepository;
            _eventCollector = panelBaseDependencies.EventCollector;
        }

        protected void DoUpdatePanelSettings(PanelBase panel, IReadOnlyDictionary<EmbryxPanelSetting, UnitValue> settings)
        {
            // An empty settings map still saves the panel, collects its events and runs the
            // controller step.
            foreach((var panelSetting, var panelValue) in settings)
            {
                panel.UpdateSetting(panelSetting, panelValue.Value);
            }

            _panelRepository.Update(panel);
            _eventCollector.Collect(panel.GetPendingEvents());

            UpdateControllerSettings(panel, settings);
        }
        /// <summary>
        /// Receives the panel after it has been saved, together with the same settings map that was
        /// applied to it.
        /// </summary>
        protected abstract void UpdateControllerSettings(PanelBase panel, IReadOnlyDictionary<EmbryxPanelSetting, UnitValue> settings);
    }
}
