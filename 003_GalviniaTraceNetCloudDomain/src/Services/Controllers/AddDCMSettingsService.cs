/*
 * Copies a DCM controller's settings onto its panel when the panel is a Genesis panel. AddSettings
 * hands the settings to the base class routine, and this class supplies the panel-settings hook.
 * The hook matches each setting to a panel setting by enum name, stores the matches on the panel,
 * saves the panel and passes its pending events to the collector.
 */
using Microsoft.Extensions.DependencyInjection;
using Galvinia.TraceNetCloud.Core.Domain.Events;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Controllers;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Panels;
using Galvinia.TraceNetCloud.Domain.Repositories;
using Galvinia.TraceNetCloud.Domain.Services.Controllers.Definitions;
using Galvinia.TraceNetCloud.Domain.ValueObjects;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;

namespace Galvinia.TraceNetCloud.Domain.Services.Controllers;

public class AddDCMSettingsService(IPanelRepository panelRepository, IControllerRepository controllerRepository,
        IDomainEventCollector domainEventCollector)
    : AddControllerSettingsBase(controllerRepository, domainEventCollector), IAddDCMSettingsService
{
    private readonly IPanelRepository _panelRepository = panelRepository;
    private readonly IDomainEventCollector _eventCollector = domainEventCollector;

    public void AddSettings(DCM controller,
        IReadOnlyDictionary<(EmbryxControllerSetting, byte), UnitValue> settings)
    {
        DoAddControllerSettings(controller, settings);
    }

    protected override void AddPanelSettings(ControllerBase controller,
        IReadOnlyDictionary<(EmbryxControllerSetting, byte), UnitValue> settings)
    {
        // A controller with no PanelId gets no panel settings. A panel of any other type is left
        // as is and is not saved.
        if (controller.PanelId != null)
        {
            var panel = _panelRepository.GetById(controller.PanelId.Value);

            if (panel is not GenesisPanel genesisPanel)
            {
                return;
            }

            // Only the setting half of each key is used. Settings whose name has no case-sensitive
            // match in EmbryxPanelSetting are skipped. Every stored match gets 0 as the last
            // argument, whatever the byte in its key.
            foreach (var ((setting, _), unitValue) in settings)
            {
                if (Enum.TryParse<EmbryxPanelSetting>(setting.ToString(), out var panelSetting))
                {
                    genesisPanel.AddSetting(panelSetting, unitValue.Value, unitValue.Unit, 0);
                }
            }

            // The panel is saved and its events collected even when no setting matched.
            _panelRepository.Update(genesisPanel);
            _eventCollector.Collect(genesisPanel.GetPendingEvents(false));
        }
    }
}
