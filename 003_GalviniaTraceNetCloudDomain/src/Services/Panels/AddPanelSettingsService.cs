/*
 * Adds indexed panel settings, each keyed by a setting and a byte index, to a panel found either
 * by id or by a controller external id. The external-id route first looks for a controller with
 * that id and, if it belongs to a panel, hands over to the panel-id overload. If not, it looks for
 * a panel whose ExternalId setting equals the string. Both routes end in DoAddSetting, which
 * applies the settings, saves the panel only when events are pending and passes those events to
 * the collector.
 */
namespace Galvinia.TraceNetCloud.Domain.Services.Panels;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Galvinia.Logging.Interface;
using Galvinia.TraceNetCloud.Core.Domain.Events;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Controllers;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Panels;
using Galvinia.TraceNetCloud.Domain.Repositories;
using Galvinia.TraceNetCloud.Domain.Services.Panels.Definitions;
using Galvinia.TraceNetCloud.Domain.ValueObjects;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;

public class AddPanelSettingsService(IPanelRepository panelRepository, IControllerRepository controllerRepository, ILogHelper logHelper, IDomainEventCollector domainEventCollector) : IAddPanelSettingsService
{
    private readonly IPanelRepository _panelRepository = panelRepository;
    private readonly IControllerRepository _controllerRepository = controllerRepository;
    private readonly ILogHelper _logHelper = logHelper;
    private readonly IDomainEventCollector _domainEventCollector = domainEventCollector;

    public void AddSetting(string controllerExternalId, IReadOnlyDictionary<(EmbryxPanelSetting, byte), UnitValue> settings)
    {
        ControllerBase controller = _controllerRepository
            .GetByExternalId(controllerExternalId, false)
            .FirstOrDefault();

        if (controller is not null && controller.PanelId.HasValue)
            AddSetting(controller.PanelId.Value, settings);
        else
        {
            // Distinct collapses repeated ids of one panel. SingleOrDefault then returns the empty
            // Guid when nothing matches and throws when two or more different panels carry the
            // same external id.
            Guid foundPanel = _panelRepository
                .GetIdOfPanelsWithSettingValue(EmbryxPanelSetting.ExternalId, controllerExternalId)
                .Distinct()
                .SingleOrDefault();

            // An unmatched external id ends the call silently, with no log entry, unlike the
            // panel-id overload below.
            if (foundPanel == default(Guid))
                return;

            PanelBase panel = _panelRepository.GetById(foundPanel, loadChildren: true);

            DoAddSetting(panel, settings);
        }
    }

    public void AddSetting(Guid panelId, IReadOnlyDictionary<(EmbryxPanelSetting, byte), UnitValue> settings)
    {
        PanelBase panel = _panelRepository.GetById(panelId, loadChildren: true);

        if (panel is null)
        {
            (StringBuilder builder, string externalId) feedback = (new(), "");
            feedback.builder.Append($"{Environment.NewLine}No {nameof(panel)} with the given Id exists: {panelId}");
            // Each key deconstructs as the (setting, index) tuple and each UnitValue as value and
            // unit, so every requested setting appears in the error message.
            foreach (var (setting, (value, unit)) in settings)
                feedback.builder.AppendLine($"{Environment.NewLine}Setting: {setting}={value}{unit}");
            _logHelper.LogError(feedback.builder.ToString());
            return;
        }

        DoAddSetting(panel, settings);
    }

    private void DoAddSetting(PanelBase panel, IReadOnlyDictionary<(EmbryxPanelSetting, byte), UnitValue> settings)
    {
        // The byte from the key is passed as the index, so two entries with the same setting but
        // different bytes reach the panel as separate calls.
        foreach (var ((settingName, index), (value, unit)) in settings)
            panel.AddSetting(settingName, value, unit, index);

        if (panel.GetPendingEvents().Any())
            _panelRepository.Update(panel);

        _domainEventCollector.Collect(panel.GetPendingEvents());
    }
}
