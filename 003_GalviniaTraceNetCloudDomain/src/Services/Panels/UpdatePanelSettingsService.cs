/*
 * Applies a dictionary of panel settings to one panel, picking the handler by the panel's runtime
 * type. Standard panels go through the inherited DoUpdatePanelSettings, while Genesis and NGC40
 * panels are handed to their own services. The panel repository is read from the same dependency
 * bundle that is passed to the base class.
 */
using Galvinia.TraceNetCloud.Domain.Services.Panels.Definitions;
using System.Collections.Generic;
using Galvinia.TraceNetCloud.Domain.ValueObjects;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;
using System;
using Galvinia.TraceNetCloud.Core.Domain.Events;
using Galvinia.TraceNetCloud.Domain.Repositories;
using Galvinia.TraceNetCloud.Domain.Entities;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.NetworkDevices;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Sensors;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Settings;
using Galvinia.TraceNetCloud.Domain.Interfaces;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Panels;
using Galvinia.TraceNetCloud.Domain.Helpers;

namespace Galvinia.TraceNetCloud.Domain.Services.Panels
{
    public class UpdatePanelSettingsService : UpdatePanelSettingsBase, IUpdatePanelSettingsService
    {
        private readonly IPanelRepository _panelRepository;
        private readonly IUpdateGenesisPanelSettingsService _updateGenesisPanelSettingsService;
        private readonly IUpdateNGC40PanelSettingsService _updateNGC40PanelSettingsService;

        public UpdatePanelSettingsService(
            IPanelBaseDependencies panelBaseDependencies,
            IUpdateGenesisPanelSettingsService updateGenesisPanelSettingsService,
            IUpdateNGC40PanelSettingsService updateNGC40PanelSettingsService) 
            : base(panelBaseDependencies)
        {
            _panelRepository = panelBaseDependencies.PanelRepository;
            _updateGenesisPanelSettingsService = updateGenesisPanelSettingsService;
            _updateNGC40PanelSettingsService = updateNGC40PanelSettingsService;
        }

        public void UpdateSettings(
            Guid panelId,
            IReadOnlyDictionary<EmbryxPanelSetting, UnitValue> settings)
        {
            var panel = _panelRepository.GetById(panelId, true);

            // Cases are tested in order and the first matching type wins. Any other panel type
            // throws NotSupportedException naming that type.
            switch (panel)
            {
                case Panel standardPanel:
                    DoUpdatePanelSettings(standardPanel, settings);
                    break;
                case GenesisPanel genesisPanel:
                    _updateGenesisPanelSettingsService.UpdateSettings(genesisPanel, settings);
                    break;
                case NGC40Panel ngc40Panel:
                    _updateNGC40PanelSettingsService.UpdateSettings(ngc40Panel, settings);
                    break;
                default:
                    // A null panel matches no type pattern and lands here, where panel.GetType()
                    // throws NullReferenceException.
                    throw new NotSupportedException($"{panel.GetType()} not supported");
            }
        }

        /// <summary>
        /// The empty override makes the base class's controller-settings hook do nothing for this
        /// service.
        /// </summary>
        protected override void UpdateControllerSettings(PanelBase panel, IReadOnlyDictionary<EmbryxPanelSetting, UnitValue> settings)
        {
        }
    }
}
